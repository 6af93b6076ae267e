/*
 * Shows ModNameDialog with the mod names from the arguments and the first argument preselected,
 * prints the chosen name only when the user confirms with OK, and then shows TestModDialog.
 */
using System;
using System.Windows.Forms;

namespace Launcher {

    // ***************************************************************************
    // ***************************************************************************

    /// <summary>
    /// Shows the dialogs as the launcher would: Example CURRENT NAME...
    /// </summary>
    public static class Example {

        [STAThread]
        public static void Main( string[] args ) {
            ModNameDialog modNameDialog = new ModNameDialog();
            // The loop starts at 1, so the current name appears in the list only if it is repeated
            // among the later arguments.
            for( int i = 1; i < args.Length; i++ ) {
                modNameDialog.names.Add( args[i] );
            }
            if( args.Length > 0 ) {
                modNameDialog.selectedModName = args[0];
            }
            if( modNameDialog.ShowDialog() != DialogResult.OK ) {
                return;
            }
            Console.WriteLine( modNameDialog.selectedModName );

            new TestModDialog().ShowDialog();
        }
    }
}
