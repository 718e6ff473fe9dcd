/*
 * Main window with two menus. Settings opens the simple setting dialog modally. EHS Upload has one
 * item per EHSEvents value; each item checks that a control unit has been found, opens an upload
 * dialog for its type, then reports whether the upload succeeded.
 */
using System;
using System.Windows.Forms;
using TalbeNia.Service;

namespace TalbeNia.View
{
    /// <summary>
    /// The main window: its menu opens the service dialogs.
    /// </summary>
    public class MainForm : Form
    {
        private MenuStrip _menu;

        public MainForm()
        {
            _menu = new MenuStrip();
            ToolStripMenuItem settings = new ToolStripMenuItem("Settings");
            settings.DropDownItems.Add("FSV Simple Setting", null, SimpleSetting_Click);
            _menu.Items.Add(settings);
            ToolStripMenuItem upload = new ToolStripMenuItem("EHS Upload");
            // Each foreach iteration captures its own type variable, so every menu item uploads
            // the type it is labelled with.
            foreach (EHSEvents type in Enum.GetValues(typeof(EHSEvents)))
                upload.DropDownItems.Add(type.ToString(), null, (sender, e) => Upload(type));
            _menu.Items.Add(upload);

            Controls.Add(_menu);
            MainMenuStrip = _menu;
            ClientSize = new System.Drawing.Size(480, 240);
            Text = "TalbeNia";
        }

        private void SimpleSetting_Click(object sender, EventArgs e)
        {
            using (EHSSimpleSetting dialog = new EHSSimpleSetting())
            {
                dialog.ShowDialog(this);
            }
        }

        private void Upload(EHSEvents type)
        {
            // An upload needs the control unit that ControlLayerService selects when the first
            // outdoor unit appears. Until then, the user is only asked to wait.
            if (ServiceManager.ControlLayerService.SelectedControlUnit == null)
            {
                MessageBox.Show(this, "Please wait until find a indoor unit", "Warning", MessageBoxButtons.OK);
                return;
            }
            EHSUploadDialog dialog;
            try
            {
                dialog = new EHSUploadDialog(type);
            }
            catch (ArgumentOutOfRangeException)
            {
                // An ArgumentOutOfRangeException from the dialog's constructor is reported as no
                // unit of that type found. No dialog exists in that case, so there is nothing to
                // dispose.
                MessageBox.Show(this, "No " + type + " unit was found on the selected control unit.", "EHS Upload");
                return;
            }
            // IsSuccess is read after the modal dialog closes but before using disposes it.
            using (dialog)
            {
                dialog.ShowDialog(this);
                MessageBox.Show(this, dialog.IsSuccess ? "The upload succeeded." : "The upload did not succeed.", "EHS Upload");
            }
        }
    }
}
