// A plain stand-in for the game, which cannot be had here. Started by TestModDialog's
// "Run Game", it appends its working directory and arguments to game.log in its own folder.
// Started with --install, it makes the registry keys that the game's and the mod tools'
// installers would make.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Launcher {

    public static class Game {

        public static readonly string Folder = Path.GetDirectoryName( typeof( Game ).Assembly.Location );
        public static readonly string Log = Path.Combine( Folder, "game.log" );

        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// The value of one of TestModDialog's registry key constants.
        /// </summary>
        public static string Key( string name ) {
            FieldInfo field = typeof( TestModDialog ).GetField( name, BindingFlags.NonPublic | BindingFlags.Static );
            return (string)field.GetValue( null );
        }

        ////////////////////////////////////////////////////////////////////////////

        public static void Install() {
            using( RegistryKey key = Registry.LocalMachine.CreateSubKey( Key( "MOHPARegistry" ) ) ) {
                key.SetValue( "Path", Folder );
            }
            Registry.LocalMachine.CreateSubKey( Key( "MDKRegistry" ) ).Close();
        }

        ////////////////////////////////////////////////////////////////////////////

        public static void Main( string[] args ) {
            if( args.Length == 1 && args[0] == "--install" ) {
                Install();
                Console.WriteLine( "installed " + Folder );
                return;
            }
            string line = Environment.CurrentDirectory + "\t" + String.Join( " ", args );
            File.AppendAllText( Log, line + Environment.NewLine );
            Console.WriteLine( line );
        }
    }
}
