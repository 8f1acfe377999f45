using System.Windows.Forms;

namespace TradingAPITestRunner
{
    public partial class OrderTicketWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel fieldsTable;
        private Button submitButton;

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
            submitButton = new Button();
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
            fieldsTable.Size = new System.Drawing.Size(304, 288);
            fieldsTable.TabIndex = 0;
            // 
            // submitButton
            // 
            submitButton.Dock = DockStyle.Bottom;
            submitButton.Location = new System.Drawing.Point(0, 288);
            submitButton.Name = "submitButton";
            submitButton.Size = new System.Drawing.Size(304, 28);
            submitButton.TabIndex = 1;
            submitButton.Text = "&Place";
            submitButton.Click += submitButton_Click;
            // 
            // OrderTicketWindow
            // 
            AcceptButton = submitButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(304, 316);
            Controls.Add(fieldsTable);
            Controls.Add(submitButton);
            Name = "OrderTicketWindow";
            Text = "Order Ticket";
            Load += OrderTicketWindow_Load;
            ResumeLayout(false);
        }

        #endregion
    }
}
