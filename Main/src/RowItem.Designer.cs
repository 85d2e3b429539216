namespace Main
{
    partial class RowItem
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxAvg24 = new System.Windows.Forms.TextBox();
            this.textBoxAvg1 = new System.Windows.Forms.TextBox();
            this.textBoxAvg5m = new System.Windows.Forms.TextBox();
            this.textBoxPresentValue = new System.Windows.Forms.TextBox();
            this.labelUnit = new System.Windows.Forms.Label();
            this.textBoxMinValue = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxMaxValue = new System.Windows.Forms.TextBox();
            this.textBoxMax = new System.Windows.Forms.TextBox();
            this.textBoxMin = new System.Windows.Forms.TextBox();
            this.chkSend = new System.Windows.Forms.CheckBox();
            this.cmbStatus = new System.Windows.Forms.ComboBox();
            this.txtMonth = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelName.ForeColor = System.Drawing.Color.White;
            this.labelName.Location = new System.Drawing.Point(3, 6);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(101, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "TEstttttttttttttttttt";
            // 
            // textBoxAvg24
            // 
            this.textBoxAvg24.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107)))));
            this.textBoxAvg24.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxAvg24.ForeColor = System.Drawing.Color.White;
            this.textBoxAvg24.Location = new System.Drawing.Point(275, 6);
            this.textBoxAvg24.Name = "textBoxAvg24";
            this.textBoxAvg24.ReadOnly = true;
            this.textBoxAvg24.Size = new System.Drawing.Size(71, 13);
            this.textBoxAvg24.TabIndex = 3;
            this.textBoxAvg24.Text = "Waiting";
            this.textBoxAvg24.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxAvg1
            // 
            this.textBoxAvg1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107)))));
            this.textBoxAvg1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxAvg1.ForeColor = System.Drawing.Color.White;
            this.textBoxAvg1.Location = new System.Drawing.Point(330, 6);
            this.textBoxAvg1.Name = "textBoxAvg1";
            this.textBoxAvg1.ReadOnly = true;
            this.textBoxAvg1.Size = new System.Drawing.Size(71, 13);
            this.textBoxAvg1.TabIndex = 4;
            this.textBoxAvg1.Text = "Waiting";
            this.textBoxAvg1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxAvg5m
            // 
            this.textBoxAvg5m.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107)))));
            this.textBoxAvg5m.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxAvg5m.ForeColor = System.Drawing.Color.White;
            this.textBoxAvg5m.Location = new System.Drawing.Point(407, 6);
            this.textBoxAvg5m.Name = "textBoxAvg5m";
            this.textBoxAvg5m.ReadOnly = true;
            this.textBoxAvg5m.Size = new System.Drawing.Size(71, 13);
            this.textBoxAvg5m.TabIndex = 5;
            this.textBoxAvg5m.Text = "Waiting";
            this.textBoxAvg5m.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxPresentValue
            // 
            this.textBoxPresentValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107)))));
            this.textBoxPresentValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxPresentValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxPresentValue.ForeColor = System.Drawing.Color.Chartreuse;
            this.textBoxPresentValue.Location = new System.Drawing.Point(484, 6);
            this.textBoxPresentValue.Name = "textBoxPresentValue";
            this.textBoxPresentValue.ReadOnly = true;
            this.textBoxPresentValue.Size = new System.Drawing.Size(71, 16);
            this.textBoxPresentValue.TabIndex = 6;
            this.textBoxPresentValue.Text = "Waiting";
            this.textBoxPresentValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // labelUnit
            // 
            this.labelUnit.ForeColor = System.Drawing.Color.White;
            this.labelUnit.Location = new System.Drawing.Point(572, 6);
            this.labelUnit.Name = "labelUnit";
            this.labelUnit.Size = new System.Drawing.Size(62, 13);
            this.labelUnit.TabIndex = 7;
            this.labelUnit.Text = "Unit";
            // 
            // textBoxMinValue
            // 
            this.textBoxMinValue.Location = new System.Drawing.Point(615, 4);
            this.textBoxMinValue.Name = "textBoxMinValue";
            this.textBoxMinValue.Size = new System.Drawing.Size(71, 20);
            this.textBoxMinValue.TabIndex = 8;
            this.textBoxMinValue.Text = "0";
            this.textBoxMinValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(692, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(10, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "-";
            // 
            // textBoxMaxValue
            // 
            this.textBoxMaxValue.Location = new System.Drawing.Point(708, 4);
            this.textBoxMaxValue.Name = "textBoxMaxValue";
            this.textBoxMaxValue.Size = new System.Drawing.Size(71, 20);
            this.textBoxMaxValue.TabIndex = 11;
            this.textBoxMaxValue.Text = "0";
            this.textBoxMaxValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxMax
            // 
            this.textBoxMax.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107)))));
            this.textBoxMax.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMax.ForeColor = System.Drawing.Color.White;
            this.textBoxMax.Location = new System.Drawing.Point(151, 6);
            this.textBoxMax.Name = "textBoxMax";
            this.textBoxMax.ReadOnly = true;
            this.textBoxMax.Size = new System.Drawing.Size(71, 13);
            this.textBoxMax.TabIndex = 2;
            this.textBoxMax.Text = "Waiting";
            this.textBoxMax.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBoxMin
            // 
            this.textBoxMin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107)))));
            this.textBoxMin.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMin.ForeColor = System.Drawing.Color.White;
            this.textBoxMin.Location = new System.Drawing.Point(74, 6);
            this.textBoxMin.Name = "textBoxMin";
            this.textBoxMin.ReadOnly = true;
            this.textBoxMin.Size = new System.Drawing.Size(71, 13);
            this.textBoxMin.TabIndex = 1;
            this.textBoxMin.Text = "Waiting";
            this.textBoxMin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // chkSend
            // 
            this.chkSend.AutoSize = true;
            this.chkSend.Location = new System.Drawing.Point(951, 5);
            this.chkSend.Name = "chkSend";
            this.chkSend.Size = new System.Drawing.Size(51, 17);
            this.chkSend.TabIndex = 13;
            this.chkSend.Text = "Send";
            this.chkSend.UseVisualStyleBackColor = true;
            // 
            // cmbStatus
            // 
            this.cmbStatus.FormattingEnabled = true;
            this.cmbStatus.Items.AddRange(new object[] {
            "No Data",
            "Normal",
            "Calibration",
            "Defective",
            "Maintenance",
            "Start up",
            "Shut Down",
            "Turnaround",
            ".etc"});
            this.cmbStatus.Location = new System.Drawing.Point(797, 3);
            this.cmbStatus.Name = "cmbStatus";
            this.cmbStatus.Size = new System.Drawing.Size(82, 21);
            this.cmbStatus.TabIndex = 14;
            // 
            // txtMonth
            // 
            this.txtMonth.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107)))));
            this.txtMonth.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtMonth.ForeColor = System.Drawing.Color.White;
            this.txtMonth.Location = new System.Drawing.Point(218, 6);
            this.txtMonth.Name = "txtMonth";
            this.txtMonth.ReadOnly = true;
            this.txtMonth.Size = new System.Drawing.Size(71, 13);
            this.txtMonth.TabIndex = 15;
            this.txtMonth.Text = "Waiting";
            this.txtMonth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // RowItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107)))));
            this.Controls.Add(this.txtMonth);
            this.Controls.Add(this.cmbStatus);
            this.Controls.Add(this.chkSend);
            this.Controls.Add(this.textBoxMin);
            this.Controls.Add(this.textBoxMax);
            this.Controls.Add(this.textBoxMaxValue);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxMinValue);
            this.Controls.Add(this.labelUnit);
            this.Controls.Add(this.textBoxPresentValue);
            this.Controls.Add(this.textBoxAvg5m);
            this.Controls.Add(this.textBoxAvg1);
            this.Controls.Add(this.textBoxAvg24);
            this.Controls.Add(this.labelName);
            this.Name = "RowItem";
            this.Size = new System.Drawing.Size(1007, 26);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxAvg24;
        private System.Windows.Forms.TextBox textBoxAvg1;
        private System.Windows.Forms.TextBox textBoxAvg5m;
        private System.Windows.Forms.TextBox textBoxPresentValue;
        private System.Windows.Forms.Label labelUnit;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox textBoxMinValue;
        public System.Windows.Forms.TextBox textBoxMaxValue;
        private System.Windows.Forms.TextBox textBoxMax;
        private System.Windows.Forms.TextBox textBoxMin;
        public System.Windows.Forms.CheckBox chkSend;
        public System.Windows.Forms.ComboBox cmbStatus;
        private System.Windows.Forms.TextBox txtMonth;

    }
}
