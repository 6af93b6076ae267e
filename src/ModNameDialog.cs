/*
 * A modal picker that lists mod names in a combo box and reports which one the user chose. The
 * caller fills the public names list and may preset selectedModName before showing the form. On
 * load each name is added in order, and the entry equal to the preset becomes selected, which also
 * runs the selection handler. Every later selection change overwrites selectedModName with the
 * chosen item's text, so the caller reads the pick from that field after the dialog closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Launcher {

    // ***************************************************************************
    // ***************************************************************************

    public class ModNameDialog : System.Windows.Forms.Form {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button ModNameOKButton;
        private System.Windows.Forms.Button ModNameCancelButton;
        private System.Windows.Forms.ComboBox modNameComboBox;
        private System.ComponentModel.Container components = null;
        public System.Collections.ArrayList names;
        public string selectedModName;

        public ModNameDialog() {
            InitializeComponent();

            // The list is empty here, so the caller must add names before the form is shown,
            // because Load is the only place they are copied into the combo box.
            names = new System.Collections.ArrayList();
        }

        ////////////////////////////////////////////////////////////////////////////

        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        ////////////////////////////////////////////////////////////////////////////

        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.ModNameOKButton = new System.Windows.Forms.Button();
            this.ModNameCancelButton = new System.Windows.Forms.Button();
            this.modNameComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(152, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Select the mod to edit:";
            // 
            // ModNameOKButton
            // 
            this.ModNameOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ModNameOKButton.Location = new System.Drawing.Point(64, 64);
            this.ModNameOKButton.Name = "ModNameOKButton";
            this.ModNameOKButton.TabIndex = 2;
            this.ModNameOKButton.Text = "OK";
            // 
            // ModNameCancelButton
            // 
            this.ModNameCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ModNameCancelButton.Location = new System.Drawing.Point(144, 64);
            this.ModNameCancelButton.Name = "ModNameCancelButton";
            this.ModNameCancelButton.TabIndex = 3;
            this.ModNameCancelButton.Text = "Cancel";
            // 
            // modNameComboBox
            // 
            this.modNameComboBox.Location = new System.Drawing.Point(16, 32);
            this.modNameComboBox.Name = "modNameComboBox";
            this.modNameComboBox.Size = new System.Drawing.Size(200, 21);
            this.modNameComboBox.TabIndex = 4;
            this.modNameComboBox.SelectedIndexChanged += new System.EventHandler(this.modNameComboBox_SelectedIndexChanged);
            // 
            // ModNameDialog
            // 
            this.AcceptButton = this.ModNameOKButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.ModNameCancelButton;
            this.ClientSize = new System.Drawing.Size(232, 120);
            this.ControlBox = false;
            this.Controls.Add(this.modNameComboBox);
            this.Controls.Add(this.ModNameCancelButton);
            this.Controls.Add(this.ModNameOKButton);
            this.Controls.Add(this.label1);
            this.MinimumSize = new System.Drawing.Size(240, 128);
            this.Name = "ModNameDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Mod Name";
            this.Load += new System.EventHandler(this.ModNameDialog_Load);
            this.ResumeLayout(false);
        }

        ////////////////////////////////////////////////////////////////////////////

        private void ModNameDialog_Load( object sender, System.EventArgs e ) {
            int index = 0;

            // add the names of the available mods to the combo box
            foreach (string modname in names) {
                modNameComboBox.Items.Add( modname );
                // If the preset matches several entries, the last match wins, since each match
                // overwrites SelectedIndex.
                if (selectedModName == modname) {
                    modNameComboBox.SelectedIndex = index;
                }
                index++;
            }
        }

        private void modNameComboBox_SelectedIndexChanged( object sender, System.EventArgs e ) {
            // The items are the name strings themselves, so ToString yields the mod name
            // unchanged.
            selectedModName = modNameComboBox.SelectedItem.ToString();
        }
    }
}
