/*
 * Keeps the process-wide settings object and moves it to and from a JSON file next to the
 * executable. ReadConfig replaces Config as a whole, and SaveConfig serializes whatever Config
 * holds at the time of the call.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace FenlaDor
{
    static public class  App
    {
        public class AppConfig
        {
            public ushort ListenPort { get; set; } = 6789;
            public bool SaveLog { get; set; } = true;
            public int SaveMode { get; set; } = 1;
        }
        public static AppConfig Config { get; set; } = new AppConfig();
        public static string ConfigPath = AppDomain.CurrentDomain.BaseDirectory + "\\config.json";
        public static bool SaveConfig()
        {
            var json = JsonConvert.SerializeObject(Config);
            try
            {
                File.WriteAllText(ConfigPath, json);
            }catch (Exception) { return false; }
            return true;
        }
        public static void ReadConfig()
        {
            // A missing file keeps the property defaults. A parse failure is swallowed, so Config
            // keeps its previous value.
            if (!File.Exists(ConfigPath))
                return;
            var json = File.ReadAllText(ConfigPath);
            try
            {
                Config = JsonConvert.DeserializeObject<AppConfig>(json);
            }catch (Exception) { }
        }
    }
}
