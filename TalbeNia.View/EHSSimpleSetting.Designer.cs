namespace TalbeNia.View
{
    partial class EHSSimpleSetting
    {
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
            this.lbl_EHSExportDialogEHSDeviceUnits = new System.Windows.Forms.Label();
            this.cmbbx_EHSDeviceUnits = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tb_fsvID = new System.Windows.Forms.TextBox();
            this.btn_Read = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.Step = new System.Windows.Forms.Label();
            this.tb_ChangeValue = new System.Windows.Forms.TextBox();
            this.btn_Write = new System.Windows.Forms.Button();
            this.lbl_MinMax = new System.Windows.Forms.Label();
            this.lbl_Type = new System.Windows.Forms.Label();
            this.lbl_Used = new System.Windows.Forms.Label();
            this.lbl_Step = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.lbl_CurrentValue = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbl_EHSExportDialogEHSDeviceUnits
            // 
            this.lbl_EHSExportDialogEHSDeviceUnits.AutoSize = true;
            this.lbl_EHSExportDialogEHSDeviceUnits.Location = new System.Drawing.Point(12, 22);
            this.lbl_EHSExportDialogEHSDeviceUnits.Name = "lbl_EHSExportDialogEHSDeviceUnits";
            this.lbl_EHSExportDialogEHSDeviceUnits.Size = new System.Drawing.Size(103, 12);
            this.lbl_EHSExportDialogEHSDeviceUnits.TabIndex = 6;
            this.lbl_EHSExportDialogEHSDeviceUnits.Text = "EHS Device Units";
            // 
            // cmbbx_EHSDeviceUnits
            // 
            this.cmbbx_EHSDeviceUnits.FormattingEnabled = true;
            this.cmbbx_EHSDeviceUnits.Location = new System.Drawing.Point(132, 18);
            this.cmbbx_EHSDeviceUnits.Name = "cmbbx_EHSDeviceUnits";
            this.cmbbx_EHSDeviceUnits.Size = new System.Drawing.Size(140, 20);
            this.cmbbx_EHSDeviceUnits.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 57);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "Simple Setting ID";
            // 
            // tb_fsvID
            // 
            this.tb_fsvID.Location = new System.Drawing.Point(132, 53);
            this.tb_fsvID.Name = "tb_fsvID";
            this.tb_fsvID.Size = new System.Drawing.Size(140, 21);
            this.tb_fsvID.TabIndex = 7;
            // 
            // btn_Read
            // 
            this.btn_Read.Location = new System.Drawing.Point(286, 52);
            this.btn_Read.Name = "btn_Read";
            this.btn_Read.Size = new System.Drawing.Size(75, 23);
            this.btn_Read.TabIndex = 8;
            this.btn_Read.Text = "read";
            this.btn_Read.UseVisualStyleBackColor = true;
            this.btn_Read.Click += new System.EventHandler(this.btn_Read_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(55, 135);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(34, 12);
            this.label5.TabIndex = 10;
            this.label5.Text = "Used";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(55, 175);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(34, 12);
            this.label3.TabIndex = 10;
            this.label3.Text = "Type";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(21, 215);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(68, 12);
            this.label4.TabIndex = 10;
            this.label4.Text = "Min ~ Max";
            // 
            // Step
            // 
            this.Step.AutoSize = true;
            this.Step.Location = new System.Drawing.Point(59, 255);
            this.Step.Name = "Step";
            this.Step.Size = new System.Drawing.Size(30, 12);
            this.Step.TabIndex = 11;
            this.Step.Text = "Step";
            // 
            // tb_ChangeValue
            // 
            this.tb_ChangeValue.Location = new System.Drawing.Point(83, 360);
            this.tb_ChangeValue.Name = "tb_ChangeValue";
            this.tb_ChangeValue.Size = new System.Drawing.Size(177, 21);
            this.tb_ChangeValue.TabIndex = 12;
            // 
            // btn_Write
            // 
            this.btn_Write.Location = new System.Drawing.Point(286, 359);
            this.btn_Write.Name = "btn_Write";
            this.btn_Write.Size = new System.Drawing.Size(75, 23);
            this.btn_Write.TabIndex = 8;
            this.btn_Write.Text = "write";
            this.btn_Write.UseVisualStyleBackColor = true;
            this.btn_Write.Click += new System.EventHandler(this.btn_Write_Click);
            // 
            // lbl_MinMax
            // 
            this.lbl_MinMax.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.lbl_MinMax.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_MinMax.Location = new System.Drawing.Point(113, 210);
            this.lbl_MinMax.Name = "lbl_MinMax";
            this.lbl_MinMax.Size = new System.Drawing.Size(222, 23);
            this.lbl_MinMax.TabIndex = 25;
            this.lbl_MinMax.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_Type
            // 
            this.lbl_Type.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.lbl_Type.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Type.Location = new System.Drawing.Point(113, 170);
            this.lbl_Type.Name = "lbl_Type";
            this.lbl_Type.Size = new System.Drawing.Size(222, 23);
            this.lbl_Type.TabIndex = 25;
            this.lbl_Type.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_Used
            // 
            this.lbl_Used.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.lbl_Used.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Used.Location = new System.Drawing.Point(113, 130);
            this.lbl_Used.Name = "lbl_Used";
            this.lbl_Used.Size = new System.Drawing.Size(222, 23);
            this.lbl_Used.TabIndex = 25;
            this.lbl_Used.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lbl_Step
            // 
            this.lbl_Step.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.lbl_Step.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Step.Location = new System.Drawing.Point(113, 250);
            this.lbl_Step.Name = "lbl_Step";
            this.lbl_Step.Size = new System.Drawing.Size(222, 23);
            this.lbl_Step.TabIndex = 25;
            this.lbl_Step.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label2.Location = new System.Drawing.Point(55, 97);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(250, 1);
            this.label2.TabIndex = 26;
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label7.Location = new System.Drawing.Point(55, 339);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(250, 1);
            this.label7.TabIndex = 26;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(7, 295);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(82, 12);
            this.label8.TabIndex = 11;
            this.label8.Text = "Current Value";
            // 
            // lbl_CurrentValue
            // 
            this.lbl_CurrentValue.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.lbl_CurrentValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_CurrentValue.Location = new System.Drawing.Point(113, 290);
            this.lbl_CurrentValue.Name = "lbl_CurrentValue";
            this.lbl_CurrentValue.Size = new System.Drawing.Size(222, 23);
            this.lbl_CurrentValue.TabIndex = 25;
            this.lbl_CurrentValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // EHSSimpleSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(373, 406);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lbl_Used);
            this.Controls.Add(this.lbl_Type);
            this.Controls.Add(this.lbl_CurrentValue);
            this.Controls.Add(this.lbl_Step);
            this.Controls.Add(this.lbl_MinMax);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.tb_ChangeValue);
            this.Controls.Add(this.Step);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btn_Write);
            this.Controls.Add(this.btn_Read);
            this.Controls.Add(this.tb_fsvID);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbl_EHSExportDialogEHSDeviceUnits);
            this.Controls.Add(this.cmbbx_EHSDeviceUnits);
            this.MaximumSize = new System.Drawing.Size(389, 445);
            this.MinimumSize = new System.Drawing.Size(389, 445);
            this.Name = "EHSSimpleSetting";
            this.Text = "FSV Simple Setting";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lbl_EHSExportDialogEHSDeviceUnits;
        private System.Windows.Forms.ComboBox cmbbx_EHSDeviceUnits;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tb_fsvID;
        private System.Windows.Forms.Button btn_Read;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label Step;
        private System.Windows.Forms.TextBox tb_ChangeValue;
        private System.Windows.Forms.Button btn_Write;
        private System.Windows.Forms.Label lbl_MinMax;
        private System.Windows.Forms.Label lbl_Type;
        private System.Windows.Forms.Label lbl_Used;
        private System.Windows.Forms.Label lbl_Step;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label lbl_CurrentValue;
    }
}
