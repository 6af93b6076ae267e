/*
 * A dialog that sets up and launches a test run of the game. On load it fills the controls with
 * the last game type index, map name and extra arguments stored under a machine-wide registry key.
 * On Run it writes each non-empty choice back to that key and builds an argument string from them.
 * It then reads the install folder from a second registry key and starts the game executable
 * there. Both handlers open keys under HKEY_LOCAL_MACHINE, and the Run handler opens its key for
 * writing.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;

namespace Launcher {
    // ***************************************************************************
    // ***************************************************************************

    public class TestModDialog : System.Windows.Forms.Form {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox MapNameTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox GameTypeComboBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox CommandLineTextBox;
        private System.Windows.Forms.Button RunButton;
        private System.Windows.Forms.Button CancelTestButton;
        private System.ComponentModel.Container components = null;

        const string MDKRegistry = "SOFTWARE\\EA GAMES\\Medal of Honor Pacific Assault\\MDK\\1.0";
        const string MOHPARegistry = "SOFTWARE\\EA GAMES\\Medal of Honor Pacific Assault\\1.0";
        const string GameType = "GameType";
        const string MapName = "MapName";
        const string CommandLineArgs = "CommandLineArgs";
        /// <summary>
        /// This is the index of the "Default" entry, the fifth combo box item. It is selected when
        /// no game type is stored, and choosing it on Run adds no g_gametype argument.
        /// </summary>
        const int DefaultGameType = 4;

        public TestModDialog() {
            InitializeComponent();
        }

        ////////////////////////////////////////////////////////////////////////////

        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        ////////////////////////////////////////////////////////////////////////////

        private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( TestModDialog ) );
            this.label1 = new System.Windows.Forms.Label();
            this.MapNameTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.GameTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.CommandLineTextBox = new System.Windows.Forms.TextBox();
            this.RunButton = new System.Windows.Forms.Button();
            this.CancelTestButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(32, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Map Name:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // MapNameTextBox
            // 
            this.MapNameTextBox.BackColor = System.Drawing.Color.FromArgb( 201, 201, 177 );
            this.MapNameTextBox.Location = new System.Drawing.Point(120, 24);
            this.MapNameTextBox.Name = "MapNameTextBox";
            this.MapNameTextBox.Size = new System.Drawing.Size(152, 20);
            this.MapNameTextBox.TabIndex = 1;
            this.MapNameTextBox.Text = "";
            this.MapNameTextBox.TextChanged += new System.EventHandler(this.MapNameTextBox_TextChanged);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(32, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "Game Type:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GameTypeComboBox
            // 
            this.GameTypeComboBox.BackColor = System.Drawing.Color.FromArgb( 201, 201, 177 );
            this.GameTypeComboBox.Items.AddRange( new object[] {
                                                                   "Single Player",
                                                                   "Free For All",
                                                                   "Team Deathmatch",
                                                                   "Invader",
                                                                   "Default"} );
            this.GameTypeComboBox.Location = new System.Drawing.Point(120, 64);
            this.GameTypeComboBox.Name = "GameTypeComboBox";
            this.GameTypeComboBox.Size = new System.Drawing.Size(121, 21);
            this.GameTypeComboBox.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(8, 104);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(208, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "Additional Command Line Arguments:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // CommandLineTextBox
            // 
            this.CommandLineTextBox.AcceptsReturn = true;
            this.CommandLineTextBox.BackColor = System.Drawing.Color.FromArgb( 201, 201, 177 );
            this.CommandLineTextBox.Location = new System.Drawing.Point(8, 128);
            this.CommandLineTextBox.Multiline = true;
            this.CommandLineTextBox.Name = "CommandLineTextBox";
            this.CommandLineTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.CommandLineTextBox.Size = new System.Drawing.Size(272, 48);
            this.CommandLineTextBox.TabIndex = 5;
            this.CommandLineTextBox.Text = "";
            // 
            // RunButton
            // 
            this.RunButton.BackColor = System.Drawing.Color.Transparent;
            this.RunButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.RunButton.Font = new System.Drawing.Font( "Times New Roman", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0 );
            this.RunButton.Location = new System.Drawing.Point(40, 200);
            this.RunButton.Name = "RunButton";
            this.RunButton.Size = new System.Drawing.Size(96, 32);
            this.RunButton.TabIndex = 6;
            this.RunButton.Text = "Run Game";
            this.RunButton.Click += new System.EventHandler(this.RunButton_Click);
            // 
            // CancelTestButton
            // 
            this.CancelTestButton.BackColor = System.Drawing.Color.Transparent;
            this.CancelTestButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelTestButton.Font = new System.Drawing.Font( "Times New Roman", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0 );
            this.CancelTestButton.Location = new System.Drawing.Point(144, 200);
            this.CancelTestButton.Name = "CancelTestButton";
            this.CancelTestButton.Size = new System.Drawing.Size(96, 32);
            this.CancelTestButton.TabIndex = 7;
            this.CancelTestButton.Text = "Cancel";
            // 
            // TestModDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "$this.BackgroundImage" ) ) );
            this.ClientSize = new System.Drawing.Size(292, 272);
            this.ControlBox = false;
            this.Controls.Add(this.CancelTestButton);
            this.Controls.Add(this.RunButton);
            this.Controls.Add(this.CommandLineTextBox);
            this.Controls.Add(this.MapNameTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.GameTypeComboBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.MinimumSize = new System.Drawing.Size(300, 280);
            this.Name = "TestModDialog";
            this.Text = "Test Mod";
            this.Load += new System.EventHandler(this.TestModDialog_Load);
            this.ResumeLayout(false);
        }

        ////////////////////////////////////////////////////////////////////////////

        private void MapNameTextBox_TextChanged( object sender, System.EventArgs e ) {
        }

        private void TestModDialog_Load( object sender, System.EventArgs e ) {
            // get the in-game game types
            RegistryKey key = Registry.LocalMachine.OpenSubKey( MDKRegistry );

            // set the game type
            string gametype = (string)key.GetValue( GameType );
            if( gametype == null ) {
                GameTypeComboBox.SelectedIndex = DefaultGameType;
            }
            else {
                // The stored value is parsed as a combo box index; for example, "2" selects Team
                // Deathmatch. Non-numeric text makes Convert.ToInt32 throw, and an index outside 0
                // to 4 makes SelectedIndex throw.
                GameTypeComboBox.SelectedIndex = Convert.ToInt32( gametype );
            }

            // set the map name
            string mapname = (string)key.GetValue( MapName );
            if( mapname == null ) {
                // Missing values clear the box so that text from an earlier use is not shown.
                MapNameTextBox.Text = "";
            }
            else {
                MapNameTextBox.Text = mapname;
            }

            // get the command line arguments
            string commandline = (string)key.GetValue( CommandLineArgs );
            if( commandline == null ) {
                CommandLineTextBox.Text = "";
            }
            else {
                CommandLineTextBox.Text = commandline;
            }

            // close the MDK key
            key.Close();
        }

        /// <summary>
        /// Example: with Team Deathmatch and map "x", the arguments become "+set developer 1 +set
        /// sv_maxclients 32 +set g_gametype 2 +map x". The button's OK DialogResult closes the
        /// dialog after this handler returns.
        /// </summary>
        private void RunButton_Click( object sender, System.EventArgs e ) {
            // start assembling the command line
            string args = "+set developer 1 +set sv_maxclients 32";

            // open the MDK key for writing
            RegistryKey key = Registry.LocalMachine.OpenSubKey( MDKRegistry, true );

            // set the gametype for this test
            if( GameTypeComboBox.SelectedIndex != 0 ) {
                // Single Player (index 0) writes nothing, so the game type stored earlier stays in
                // the registry.
                key.SetValue( GameType, GameTypeComboBox.SelectedIndex.ToString() );
                if( GameTypeComboBox.SelectedIndex != DefaultGameType ) {
                    // Default (4) is stored but forces no game type; for example, Invader (3)
                    // appends " +set g_gametype 3".
                    args += " +set g_gametype ";
                    args += GameTypeComboBox.SelectedIndex.ToString();
                }
            }

            // set the mapname for this test
            if( MapNameTextBox.Text != "" ) {
                // An empty map name is neither stored nor passed, so the registry keeps the
                // previous name.
                key.SetValue( MapName, MapNameTextBox.Text );
                args += " +map ";
                args += MapNameTextBox.Text;
            }

            // set the command line arguments
            if( CommandLineTextBox.Text != "" ) {
                key.SetValue( CommandLineArgs, CommandLineTextBox.Text );
                args += " ";
                // The text is appended verbatim after a space, including any line breaks typed
                // into the multiline box.
                args += CommandLineTextBox.Text;
            }

            // close the MDK key
            key.Close();

            // open the mohpa key to get the install path
            RegistryKey mohpakey = Registry.LocalMachine.OpenSubKey( MOHPARegistry );
            string mohpapath = (string)mohpakey.GetValue( "Path" );
            mohpakey.Close();
            // The executable name is appended to the install folder read from the "Path" value,
            // with a backslash between them.
            string exe = mohpapath + "\\mohpa.exe";

            // set up the process, including command line arguments and working directory
            ProcessStartInfo procinfo = new ProcessStartInfo( exe, args );
            // The game runs with its install folder as the current directory, so relative paths it
            // uses resolve there.
            procinfo.WorkingDirectory = mohpapath;

            // launch the process
            Process.Start( procinfo );
        }
    }
}
