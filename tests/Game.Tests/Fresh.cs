/*
 * Test helper: a fresh start of the game, as a new run of the player would be, with its own empty
 * save folder; commands are typed to it as to the player and its answers are read back.
 */
using System;
using System.IO;
using System.Reflection;
using Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class Fresh
    {
        public readonly string SaveFolder;
        readonly Commands _commands;
        readonly StringWriter _out = new StringWriter();

        Fresh(string saveFolder)
        {
            SaveFolder = saveFolder;
            _commands = new Commands(_out);
        }

        /// <summary>A new process's state: DrakeLife's statics cleared, the save folder set, scene 0 loaded.</summary>
        public static Fresh Start(string saveFolder = null)
        {
            saveFolder = saveFolder ?? Directory.CreateTempSubdirectory("game-test").FullName;
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", saveFolder);
            foreach (FieldInfo f in typeof(DrakeLife).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (f.FieldType == typeof(bool))
                    f.SetValue(null, false);
            foreach (string p in new[] { "GameLife", "UserState", "Achieves", "GlobalData" })
                typeof(DrakeLife).GetProperty(p).SetValue(null, null);
            Host.Start();
            return new Fresh(saveFolder);
        }

        /// <summary>Types the command lines and returns what the player answered.</summary>
        public string Run(params string[] lines)
        {
            _out.GetStringBuilder().Clear();
            foreach (string line in lines)
                _commands.Execute(line);
            return _out.ToString();
        }
    }
}
