/*
 * Shows a fixed-size form with a single Update button. Clicking the button raises OKClicked, with
 * the form as sender, to whoever subscribed. The form does nothing else with the click.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TalbeNia.Shared;

namespace TalbeNia.Shared
{
    public class UserCommandUpdate : Form
    {
        private Button btn_update;
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.btn_update = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // btn_update
            //
            this.btn_update.Location = new System.Drawing.Point(31, 24);
            this.btn_update.Name = "btn_update";
            this.btn_update.Size = new System.Drawing.Size(148, 35);
            this.btn_update.TabIndex = 0;
            this.btn_update.Text = "Update";
            this.btn_update.UseVisualStyleBackColor = true;
            this.btn_update.Click += new System.EventHandler(this.btn_update_Click);
            // 
            // UserCommandUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(214, 81);
            this.Controls.Add(this.btn_update);
            this.MaximumSize = new System.Drawing.Size(230, 120);
            this.MinimumSize = new System.Drawing.Size(230, 120);
            this.Name = "UserCommandUpdate";
            this.ResumeLayout(false);
        }
        
        public event EventHandler OKClicked;
        public UserCommandUpdate()
        {
            InitializeComponent();
        }

        private void btn_update_Click(object sender, EventArgs e)
        {
            // With no subscribers the event is null, so a click does nothing.
            if (OKClicked != null)
            {
                OKClicked(this, new EventArgs());
            }
        }
    }
}
