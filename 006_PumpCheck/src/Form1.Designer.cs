namespace PumpCheck
{
    partial class Form1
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.btnPumpUnitTest = new System.Windows.Forms.Button();
            this.btnOptimized = new System.Windows.Forms.Button();
            this.btnStandard = new System.Windows.Forms.Button();
            this.lblResult = new System.Windows.Forms.Label();
            this.lblDevice = new System.Windows.Forms.Label();
            this.toolspanel = new System.Windows.Forms.Panel();
            this.btnSetAll = new System.Windows.Forms.Button();
            this.tb_G = new System.Windows.Forms.TextBox();
            this.tb_D = new System.Windows.Forms.TextBox();
            this.tb_I = new System.Windows.Forms.TextBox();
            this.tb_P = new System.Windows.Forms.TextBox();
            this.btnFailsafe = new System.Windows.Forms.Button();
            this.tbLicense = new System.Windows.Forms.TextBox();
            this.btnSetLicense = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.toolspanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // chart1
            // 
            this.chart1.Location = new System.Drawing.Point(12, 12);
            this.chart1.Name = "chart1";
            this.chart1.Size = new System.Drawing.Size(300, 300);
            this.chart1.TabIndex = 0;
            this.chart1.Text = "chart1";
            this.chart1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chart1_MouseDown);
            // 
            // btnPumpUnitTest
            // 
            this.btnPumpUnitTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPumpUnitTest.Location = new System.Drawing.Point(330, 12);
            this.btnPumpUnitTest.Name = "btnPumpUnitTest";
            this.btnPumpUnitTest.Size = new System.Drawing.Size(300, 49);
            this.btnPumpUnitTest.TabIndex = 1;
            this.btnPumpUnitTest.Text = "Pump Unit Test";
            this.btnPumpUnitTest.UseVisualStyleBackColor = true;
            this.btnPumpUnitTest.Click += new System.EventHandler(this.btnPumpUnitTest_Click);
            // 
            // btnOptimized
            // 
            this.btnOptimized.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOptimized.Location = new System.Drawing.Point(330, 263);
            this.btnOptimized.Name = "btnOptimized";
            this.btnOptimized.Size = new System.Drawing.Size(95, 49);
            this.btnOptimized.TabIndex = 2;
            this.btnOptimized.Text = "Optimized Pump Mode";
            this.btnOptimized.UseVisualStyleBackColor = true;
            this.btnOptimized.Visible = false;
            this.btnOptimized.Click += new System.EventHandler(this.btnOptimized_Click);
            // 
            // btnStandard
            // 
            this.btnStandard.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStandard.Location = new System.Drawing.Point(433, 263);
            this.btnStandard.Name = "btnStandard";
            this.btnStandard.Size = new System.Drawing.Size(95, 49);
            this.btnStandard.TabIndex = 3;
            this.btnStandard.Text = "Standard Pump Mode";
            this.btnStandard.UseVisualStyleBackColor = true;
            this.btnStandard.Visible = false;
            this.btnStandard.Click += new System.EventHandler(this.btnStandard_Click);
            // 
            // lblResult
            // 
            this.lblResult.AutoSize = true;
            this.lblResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblResult.Location = new System.Drawing.Point(330, 106);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(21, 20);
            this.lblResult.TabIndex = 5;
            this.lblResult.Text = "...";
            // 
            // lblDevice
            // 
            this.lblDevice.AutoSize = true;
            this.lblDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDevice.Location = new System.Drawing.Point(330, 141);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.Size = new System.Drawing.Size(21, 20);
            this.lblDevice.TabIndex = 6;
            this.lblDevice.Text = "...";
            // 
            // toolspanel
            // 
            this.toolspanel.Controls.Add(this.btnSetAll);
            this.toolspanel.Controls.Add(this.tb_G);
            this.toolspanel.Controls.Add(this.tb_D);
            this.toolspanel.Controls.Add(this.tb_I);
            this.toolspanel.Controls.Add(this.tb_P);
            this.toolspanel.Location = new System.Drawing.Point(321, 230);
            this.toolspanel.Name = "toolspanel";
            this.toolspanel.Size = new System.Drawing.Size(318, 28);
            this.toolspanel.TabIndex = 13;
            this.toolspanel.Visible = false;
            // 
            // btnSetAll
            // 
            this.btnSetAll.Location = new System.Drawing.Point(254, 3);
            this.btnSetAll.Name = "btnSetAll";
            this.btnSetAll.Size = new System.Drawing.Size(55, 22);
            this.btnSetAll.TabIndex = 17;
            this.btnSetAll.Text = "Set";
            this.btnSetAll.UseVisualStyleBackColor = true;
            this.btnSetAll.Click += new System.EventHandler(this.btnSetAll_Click);
            // 
            // tb_G
            // 
            this.tb_G.Location = new System.Drawing.Point(193, 4);
            this.tb_G.Name = "tb_G";
            this.tb_G.Size = new System.Drawing.Size(55, 20);
            this.tb_G.TabIndex = 16;
            // 
            // tb_D
            // 
            this.tb_D.Location = new System.Drawing.Point(132, 4);
            this.tb_D.Name = "tb_D";
            this.tb_D.Size = new System.Drawing.Size(55, 20);
            this.tb_D.TabIndex = 15;
            // 
            // tb_I
            // 
            this.tb_I.Location = new System.Drawing.Point(71, 4);
            this.tb_I.Name = "tb_I";
            this.tb_I.Size = new System.Drawing.Size(55, 20);
            this.tb_I.TabIndex = 14;
            // 
            // tb_P
            // 
            this.tb_P.Location = new System.Drawing.Point(10, 4);
            this.tb_P.Name = "tb_P";
            this.tb_P.Size = new System.Drawing.Size(55, 20);
            this.tb_P.TabIndex = 13;
            // 
            // btnFailsafe
            // 
            this.btnFailsafe.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFailsafe.Location = new System.Drawing.Point(535, 263);
            this.btnFailsafe.Name = "btnFailsafe";
            this.btnFailsafe.Size = new System.Drawing.Size(95, 49);
            this.btnFailsafe.TabIndex = 14;
            this.btnFailsafe.Text = "Failsafe Pump Mode";
            this.btnFailsafe.UseVisualStyleBackColor = true;
            this.btnFailsafe.Visible = false;
            this.btnFailsafe.Click += new System.EventHandler(this.btnFailsafe_Click);
            // 
            // tbLicense
            // 
            this.tbLicense.Location = new System.Drawing.Point(330, 69);
            this.tbLicense.Name = "tbLicense";
            this.tbLicense.Size = new System.Drawing.Size(178, 20);
            this.tbLicense.TabIndex = 18;
            // 
            // btnSetLicense
            // 
            this.btnSetLicense.Location = new System.Drawing.Point(514, 68);
            this.btnSetLicense.Name = "btnSetLicense";
            this.btnSetLicense.Size = new System.Drawing.Size(116, 22);
            this.btnSetLicense.TabIndex = 18;
            this.btnSetLicense.Text = "Set License";
            this.btnSetLicense.UseVisualStyleBackColor = true;
            this.btnSetLicense.Click += new System.EventHandler(this.btnSetLicense_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(641, 325);
            this.Controls.Add(this.btnSetLicense);
            this.Controls.Add(this.tbLicense);
            this.Controls.Add(this.btnFailsafe);
            this.Controls.Add(this.toolspanel);
            this.Controls.Add(this.lblDevice);
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.btnStandard);
            this.Controls.Add(this.btnOptimized);
            this.Controls.Add(this.btnPumpUnitTest);
            this.Controls.Add(this.chart1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.ShowIcon = false;
            this.Text = "nanoTymp Pump Check";
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.toolspanel.ResumeLayout(false);
            this.toolspanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.Button btnPumpUnitTest;
        private System.Windows.Forms.Button btnOptimized;
        private System.Windows.Forms.Button btnStandard;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.Label lblDevice;
        private System.Windows.Forms.Panel toolspanel;
        private System.Windows.Forms.Button btnSetAll;
        private System.Windows.Forms.TextBox tb_G;
        private System.Windows.Forms.TextBox tb_D;
        private System.Windows.Forms.TextBox tb_I;
        private System.Windows.Forms.TextBox tb_P;
        private System.Windows.Forms.Button btnFailsafe;
        private System.Windows.Forms.TextBox tbLicense;
        private System.Windows.Forms.Button btnSetLicense;
    }
}
