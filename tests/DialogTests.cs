/*
 * Runs xUnit tests that open ModNameDialog and TestModDialog modally, act on their controls by
 * name from the Shown event, and check what the dialogs show, keep and save. The constructor runs
 * before each test, resets the mod tools' registry key and removes the game log, so saved settings
 * and logged launches do not carry over between tests. "Run Game" is checked by waiting for the
 * game to write game.log and comparing that line, working directory then arguments.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Launcher {

    // ***************************************************************************
    // ***************************************************************************

    /// <summary>
    /// Drives the dialogs as a user would, on the display that xvfb-run gives, with Mono's
    /// registry in a folder of the tests' own and the stand-in game from stubs/.
    /// </summary>
    public class DialogTests {
        /// <summary>
        /// Arguments the launcher puts before any chosen ones; every expected log line is
        /// Game.Folder, a tab, then this.
        /// </summary>
        const string Start = "+set developer 1 +set sv_maxclients 32";

        static DialogTests() {
            // Points Mono's registry at a new random folder under the temp path; the static
            // constructor runs before the first instance constructor touches Registry.
            Environment.SetEnvironmentVariable( "MONO_REGISTRY_PATH", Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() ) );
        }

        public DialogTests() {
            // Removing the settings key, without throwing when it is absent, and then reinstalling
            // leaves it present with no values.
            Registry.LocalMachine.DeleteSubKeyTree( Game.Key( "MDKRegistry" ), false );
            Game.Install();
            // A log left by an earlier test would let Run return before this test's game started.
            File.Delete( Game.Log );
        }

        ////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Shows the dialog modally and lets the user act on its controls once it is up.
        /// </summary>
        static DialogResult Show( Form dialog, Action<Control.ControlCollection> user ) {
            // An exception thrown inside Shown happens within the modal loop, so it is kept here,
            // the dialog is closed, and it is rethrown once ShowDialog returns.
            Exception error = null;
            dialog.Shown += ( sender, e ) => {
                try {
                    user( dialog.Controls );
                    // The user's clicks must have set DialogResult to end the modal loop;
                    // otherwise ShowDialog would not return, so the test fails here instead.
                    if( dialog.DialogResult == DialogResult.None ) {
                        throw new InvalidOperationException( "the dialog stayed open" );
                    }
                }
                catch( Exception x ) {
                    error = x;
                    dialog.Close();
                }
            };
            DialogResult result = dialog.ShowDialog();
            if( error != null ) {
                throw error;
            }
            return result;
        }

        static ModNameDialog ModNames( string selected, params string[] names ) {
            ModNameDialog dialog = new ModNameDialog();
            dialog.names.AddRange( names );
            dialog.selectedModName = selected;
            return dialog;
        }

        static RegistryKey Saved() {
            return Registry.LocalMachine.OpenSubKey( Game.Key( "MDKRegistry" ), true );
        }

        static void Save( string name, string value ) {
            using( RegistryKey key = Saved() ) {
                key.SetValue( name, value );
            }
        }

        /// <summary>
        /// Fills the Test Mod dialog, clicks "Run Game" and returns the line the game logged.
        /// </summary>
        static string Run( int gameType, string map, string extra ) {
            Assert.Equal( DialogResult.OK, Show( new TestModDialog(), c => {
                ((ComboBox)c["GameTypeComboBox"]).SelectedIndex = gameType;
                c["MapNameTextBox"].Text = map;
                c["CommandLineTextBox"].Text = extra;
                ((Button)c["RunButton"]).PerformClick();
            } ) );
            // Polls every 100 ms for up to 300 tries, about 30 seconds, because the game writes
            // its log only some time after the click.
            for( int i = 0; i < 300 && !File.Exists( Game.Log ); i++ ) {
                Thread.Sleep( 100 );
            }
            // The file can exist before the append has finished, so a short pause comes before
            // reading.
            Thread.Sleep( 200 );
            // TrimEnd drops the newline the game appends; deleting the log lets a later Run in the
            // same test wait for a fresh line.
            string line = File.ReadAllText( Game.Log ).TrimEnd();
            File.Delete( Game.Log );
            return line;
        }

        ////////////////////////////////////////////////////////////////////////////

        [Fact]
        public void PickModSelectsTheCurrentOneAndReturnsTheChoice() {
            // The selected name comes first, then the list; "beta" is the second of three, so
            // index 1 is expected.
            ModNameDialog dialog = ModNames( "beta", "alpha", "beta", "gamma" );
            Assert.Equal( DialogResult.OK, Show( dialog, c => {
                ComboBox combo = (ComboBox)c["modNameComboBox"];
                Assert.Equal( new object[] { "alpha", "beta", "gamma" }, System.Linq.Enumerable.Cast<object>( combo.Items ) );
                Assert.Equal( 1, combo.SelectedIndex );
                combo.SelectedIndex = 2;
                ((Button)c["ModNameOKButton"]).PerformClick();
            } ) );
            Assert.Equal( "gamma", dialog.selectedModName );
        }

        [Fact]
        public void PickModMatchesExactlyTheLastEqualNameOrNone() {
            // With "beta" at indexes 0 and 2 and "Beta" at 3, matching is case-sensitive and the
            // later equal entry, index 2, is chosen.
            Show( ModNames( "beta", "beta", "x", "beta", "Beta" ), c => {
                Assert.Equal( 2, ((ComboBox)c["modNameComboBox"]).SelectedIndex );
                ((Button)c["ModNameOKButton"]).PerformClick();
            } );
            ModNameDialog dialog = ModNames( "delta", "alpha", "beta" );
            // No entry equals "delta", so nothing is selected and cancelling leaves
            // selectedModName unchanged.
            Assert.Equal( DialogResult.Cancel, Show( dialog, c => {
                Assert.Equal( -1, ((ComboBox)c["modNameComboBox"]).SelectedIndex );
                ((Button)c["ModNameCancelButton"]).PerformClick();
            } ) );
            Assert.Equal( "delta", dialog.selectedModName );
        }

        [Fact]
        public void TestModOpensWithTheLastSettings() {
            // Settings are stored as strings under the mod tools' key; the saved "2" becomes combo
            // index 2.
            Save( "GameType", "2" );
            Save( "MapName", "dm1" );
            Save( "CommandLineArgs", "+set x 1" );
            TestModDialog dialog = new TestModDialog();
            Show( dialog, c => {
                Assert.Equal( 2, ((ComboBox)c["GameTypeComboBox"]).SelectedIndex );
                Assert.Equal( "dm1", c["MapNameTextBox"].Text );
                Assert.Equal( "+set x 1", c["CommandLineTextBox"].Text );
                ((Button)c["CancelTestButton"]).PerformClick();
            } );
            Assert.Equal( new System.Drawing.Size( 292, 272 ), dialog.BackgroundImage.Size );
        }

        [Fact]
        public void TestModWithNothingSavedOpensOnDefaultAndEmpty() {
            Show( new TestModDialog(), c => {
                // With no values saved, the game type combo shows its "Default" entry and both
                // boxes stay empty.
                Assert.Equal( "Default", c["GameTypeComboBox"].Text );
                Assert.Equal( "", c["MapNameTextBox"].Text );
                Assert.Equal( "", c["CommandLineTextBox"].Text );
                ((Button)c["CancelTestButton"]).PerformClick();
            } );
        }

        [Fact]
        public void RunGameSavesTheSettingsAndStartsTheGame() {
            string line = Run( 2, "dm1", "+set x 1" );
            // Game type 2 adds +set g_gametype 2, the map adds +map dm1, and the extra text comes
            // last.
            Assert.Equal( Game.Folder + "\t" + Start + " +set g_gametype 2 +map dm1 +set x 1", line );
            using( RegistryKey key = Saved() ) {
                Assert.Equal( "2", key.GetValue( "GameType" ) );
                Assert.Equal( "dm1", key.GetValue( "MapName" ) );
                Assert.Equal( "+set x 1", key.GetValue( "CommandLineArgs" ) );
            }
        }

        [Fact]
        public void RunGameSendsAndSavesOnlyWhatIsSet() {
            Save( "GameType", "3" );
            Save( "MapName", "old" );
            // Single Player and an empty map: nothing saved, nothing sent
            Assert.Equal( Game.Folder + "\t" + Start, Run( 0, "", "" ) );
            using( RegistryKey key = Saved() ) {
                Assert.Equal( "3", key.GetValue( "GameType" ) );
                Assert.Equal( "old", key.GetValue( "MapName" ) );
                // Empty extra text creates no value at all rather than an empty string.
                Assert.Null( key.GetValue( "CommandLineArgs" ) );
            }
            // Default: saved, but no g_gametype sent
            Assert.Equal( Game.Folder + "\t" + Start + " +map dm2", Run( 4, "dm2", "" ) );
            // Index 4 is stored as "4" even though it adds no game type argument.
            using( RegistryKey key = Saved() ) {
                Assert.Equal( "4", key.GetValue( "GameType" ) );
            }
        }

        [Fact]
        public void CancelSavesAndStartsNothing() {
            Assert.Equal( DialogResult.Cancel, Show( new TestModDialog(), c => {
                ((ComboBox)c["GameTypeComboBox"]).SelectedIndex = 2;
                c["MapNameTextBox"].Text = "dm1";
                c["CommandLineTextBox"].Text = "+set x 1";
                ((Button)c["CancelTestButton"]).PerformClick();
            } ) );
            // Gives a game started by mistake two seconds to write its log before the check.
            Thread.Sleep( 2000 );
            Assert.False( File.Exists( Game.Log ) );
            using( RegistryKey key = Saved() ) {
                // The constructor left the key with no values, so any name here would mean Cancel
                // wrote a setting.
                Assert.Empty( key.GetValueNames() );
            }
        }
    }
}
