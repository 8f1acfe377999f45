using System.Windows.Forms;

namespace TradingAPITestRunner
{
    public partial class MultilegOrderTicketWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel fieldsTable;
        private TableLayoutPanel legsTable;
        private Button placeButton;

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
            fieldsTable = new TableLayoutPanel();
            legsTable = new TableLayoutPanel();
            placeButton = new Button();
            SuspendLayout();
            // 
            // fieldsTable
            // 
            fieldsTable.AutoSize = true;
            fieldsTable.ColumnCount = 2;
            fieldsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            fieldsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            fieldsTable.Dock = DockStyle.Top;
            fieldsTable.Location = new System.Drawing.Point(0, 0);
            fieldsTable.Name = "fieldsTable";
            fieldsTable.Padding = new Padding(6);
            fieldsTable.Size = new System.Drawing.Size(424, 180);
            fieldsTable.TabIndex = 0;
            // 
            // legsTable
            // 
            legsTable.ColumnCount = 4;
            legsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 24F));
            legsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            legsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            legsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            legsTable.Dock = DockStyle.Bottom;
            legsTable.Location = new System.Drawing.Point(0, 180);
            legsTable.Name = "legsTable";
            legsTable.Padding = new Padding(6);
            legsTable.Size = new System.Drawing.Size(424, 130);
            legsTable.TabIndex = 1;
            // 
            // placeButton
            // 
            placeButton.Dock = DockStyle.Bottom;
            placeButton.Location = new System.Drawing.Point(0, 310);
            placeButton.Name = "placeButton";
            placeButton.Size = new System.Drawing.Size(424, 28);
            placeButton.TabIndex = 2;
            placeButton.Text = "&Place";
            placeButton.Click += placeButton_Click;
            // 
            // MultilegOrderTicketWindow
            // 
            AcceptButton = placeButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(424, 338);
            Controls.Add(fieldsTable);
            Controls.Add(legsTable);
            Controls.Add(placeButton);
            Name = "MultilegOrderTicketWindow";
            Text = "New Multileg Order";
            Load += MultilegOrderTicketWindow_Load;
            ResumeLayout(false);
        }

        #endregion
    }
}
