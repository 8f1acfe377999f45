using System.Collections.Generic;
using System.Windows.Forms;

namespace TradingAPITestRunner
{
    public partial class AccountManager
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem connectToolStripMenuItem;
        private ToolStripMenuItem disconnectToolStripMenuItem;
        private ToolStripMenuItem windowToolStripMenuItem;
        private ToolStripMenuItem symbolDataWindowToolStripMenuItem;
        private ToolStripMenuItem orderTicketWindowToolStripMenuItem;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel connectionStatusLabel;
        private TabControl accountManagerGrid;
        private TabPage ordersTab;
        private ListView ordersListView;
        private TabPage positionsTab;
        private ListView positionsListView;
        private TabPage executionsTab;
        private ListView executionsListView;
        private TabPage accountsTab;
        private ListView accountsListView;
        private TabPage messagesTab;
        private ListView messagesListView;
        private ContextMenuStrip ordersContextMenu;
        private ToolStripMenuItem modifyOrderMenuItem;
        private ToolStripMenuItem cancelOrderMenuItem;
        private ToolStripMenuItem multilegOrderToolStripMenuItem;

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
            components = new System.ComponentModel.Container();
            menuStrip1 = new MenuStrip();
            fileToolStripMenuItem = new ToolStripMenuItem();
            connectToolStripMenuItem = new ToolStripMenuItem();
            disconnectToolStripMenuItem = new ToolStripMenuItem();
            windowToolStripMenuItem = new ToolStripMenuItem();
            orderTicketWindowToolStripMenuItem = new ToolStripMenuItem();
            symbolDataWindowToolStripMenuItem = new ToolStripMenuItem();
            statusStrip1 = new StatusStrip();
            connectionStatusLabel = new ToolStripStatusLabel();
            accountManagerGrid = new TabControl();
            ordersTab = new TabPage();
            ordersListView = new ListView();
            ordersContextMenu = new ContextMenuStrip(components);
            modifyOrderMenuItem = new ToolStripMenuItem();
            cancelOrderMenuItem = new ToolStripMenuItem();
            positionsTab = new TabPage();
            positionsListView = new ListView();
            executionsTab = new TabPage();
            executionsListView = new ListView();
            accountsTab = new TabPage();
            accountsListView = new ListView();
            messagesTab = new TabPage();
            messagesListView = new ListView();
            multilegOrderToolStripMenuItem = new ToolStripMenuItem();
            menuStrip1.SuspendLayout();
            statusStrip1.SuspendLayout();
            accountManagerGrid.SuspendLayout();
            ordersTab.SuspendLayout();
            ordersContextMenu.SuspendLayout();
            positionsTab.SuspendLayout();
            executionsTab.SuspendLayout();
            accountsTab.SuspendLayout();
            messagesTab.SuspendLayout();
            SuspendLayout();
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, windowToolStripMenuItem });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new System.Drawing.Size(664, 24);
            menuStrip1.TabIndex = 1;
            menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { connectToolStripMenuItem, disconnectToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new System.Drawing.Size(73, 20);
            fileToolStripMenuItem.Text = "&Connection";
            // 
            // connectToolStripMenuItem
            // 
            connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            connectToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.C;
            connectToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            connectToolStripMenuItem.Text = "&Connect";
            connectToolStripMenuItem.Click += OnConnectToolStripMenuItemClicked;
            // 
            // disconnectToolStripMenuItem
            // 
            disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
            disconnectToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.D;
            disconnectToolStripMenuItem.Size = new System.Drawing.Size(161, 22);
            disconnectToolStripMenuItem.Text = "&Disconnect";
            disconnectToolStripMenuItem.Click += OnDisconnectToolStripMenuItemClicked;
            // 
            // windowToolStripMenuItem
            // 
            windowToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { orderTicketWindowToolStripMenuItem, symbolDataWindowToolStripMenuItem, multilegOrderToolStripMenuItem});
            windowToolStripMenuItem.Name = "windowToolStripMenuItem";
            windowToolStripMenuItem.Size = new System.Drawing.Size(62, 20);
            windowToolStripMenuItem.Text = "&Windows";
            // 
            // orderTicketWindowToolStripMenuItem
            // 
            orderTicketWindowToolStripMenuItem.Name = "orderTicketWindowToolStripMenuItem";
            orderTicketWindowToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.O;
            orderTicketWindowToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            orderTicketWindowToolStripMenuItem.Text = "New &Order...";
            orderTicketWindowToolStripMenuItem.Click += orderTicketWindowToolStripMenuItem_Click;
            // 
            // symbolDataWindowToolStripMenuItem
            // 
            symbolDataWindowToolStripMenuItem.Name = "symbolDataWindowToolStripMenuItem";
            symbolDataWindowToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.S;
            symbolDataWindowToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            symbolDataWindowToolStripMenuItem.Text = "&Symbol Data Window...";
            symbolDataWindowToolStripMenuItem.Click += symbolDataWindowToolStripMenuItem_Click;
            //
            // multilegOrderToolStripMenuItem
            // 
            multilegOrderToolStripMenuItem.Name = "multilegOrderToolStripMenuItem";
            multilegOrderToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.M;
            multilegOrderToolStripMenuItem.Size = new System.Drawing.Size(221, 22);
            multilegOrderToolStripMenuItem.Text = "New &Multileg Order...";
            multilegOrderToolStripMenuItem.Click += multilegOrderToolStripMenuItem_Click;
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new ToolStripItem[] { connectionStatusLabel });
            statusStrip1.Location = new System.Drawing.Point(0, 416);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new System.Drawing.Size(664, 22);
            statusStrip1.TabIndex = 3;
            statusStrip1.Text = "statusStrip1";
            // 
            // connectionStatusLabel
            // 
            connectionStatusLabel.Name = "connectionStatusLabel";
            connectionStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // accountManagerGrid
            // 
            accountManagerGrid.Controls.Add(ordersTab);
            accountManagerGrid.Controls.Add(positionsTab);
            accountManagerGrid.Controls.Add(executionsTab);
            accountManagerGrid.Controls.Add(accountsTab);
            accountManagerGrid.Controls.Add(messagesTab);
            accountManagerGrid.Dock = DockStyle.Fill;
            accountManagerGrid.Location = new System.Drawing.Point(0, 24);
            accountManagerGrid.Name = "accountManagerGrid";
            accountManagerGrid.SelectedIndex = 0;
            accountManagerGrid.Size = new System.Drawing.Size(664, 392);
            accountManagerGrid.TabIndex = 4;
            // 
            // ordersTab
            // 
            ordersTab.Controls.Add(ordersListView);
            ordersTab.Location = new System.Drawing.Point(4, 22);
            ordersTab.Name = "ordersTab";
            ordersTab.Padding = new Padding(3);
            ordersTab.Size = new System.Drawing.Size(656, 366);
            ordersTab.TabIndex = 0;
            ordersTab.Text = "Orders";
            ordersTab.UseVisualStyleBackColor = true;
            // 
            // ordersListView
            // 
            ordersListView.BorderStyle = BorderStyle.None;
            ordersListView.ContextMenuStrip = ordersContextMenu;
            ordersListView.Dock = DockStyle.Fill;
            ordersListView.FullRowSelect = true;
            ordersListView.GridLines = true;
            ordersListView.Location = new System.Drawing.Point(3, 3);
            ordersListView.Name = "ordersListView";
            ordersListView.Size = new System.Drawing.Size(650, 360);
            ordersListView.TabIndex = 0;
            ordersListView.UseCompatibleStateImageBehavior = false;
            ordersListView.View = View.Details;
            // 
            // ordersContextMenu
            // 
            ordersContextMenu.Items.AddRange(new ToolStripItem[] { modifyOrderMenuItem, cancelOrderMenuItem });
            ordersContextMenu.Name = "ordersContextMenu";
            ordersContextMenu.Size = new System.Drawing.Size(119, 48);
            ordersContextMenu.Opened += ordersContextMenu_Opened;
            // 
            // modifyOrderMenuItem
            // 
            modifyOrderMenuItem.Name = "modifyOrderMenuItem";
            modifyOrderMenuItem.Size = new System.Drawing.Size(118, 22);
            modifyOrderMenuItem.Text = "Modify...";
            modifyOrderMenuItem.Click += modifyOrderMenuItem_Click;
            // 
            // cancelOrderMenuItem
            // 
            cancelOrderMenuItem.Name = "cancelOrderMenuItem";
            cancelOrderMenuItem.Size = new System.Drawing.Size(118, 22);
            cancelOrderMenuItem.Text = "Cancel";
            cancelOrderMenuItem.Click += cancelOrderMenuItem_Click;
            // 
            // positionsTab
            // 
            positionsTab.Controls.Add(positionsListView);
            positionsTab.Location = new System.Drawing.Point(4, 22);
            positionsTab.Name = "positionsTab";
            positionsTab.Padding = new Padding(3);
            positionsTab.Size = new System.Drawing.Size(656, 366);
            positionsTab.TabIndex = 1;
            positionsTab.Text = "Positions";
            positionsTab.UseVisualStyleBackColor = true;
            // 
            // positionsListView
            // 
            positionsListView.BorderStyle = BorderStyle.None;
            positionsListView.Dock = DockStyle.Fill;
            positionsListView.FullRowSelect = true;
            positionsListView.GridLines = true;
            positionsListView.Location = new System.Drawing.Point(3, 3);
            positionsListView.Name = "positionsListView";
            positionsListView.Size = new System.Drawing.Size(650, 360);
            positionsListView.TabIndex = 0;
            positionsListView.UseCompatibleStateImageBehavior = false;
            positionsListView.View = View.Details;
            // 
            // executionsTab
            // 
            executionsTab.Controls.Add(executionsListView);
            executionsTab.Location = new System.Drawing.Point(4, 22);
            executionsTab.Name = "executionsTab";
            executionsTab.Padding = new Padding(3);
            executionsTab.Size = new System.Drawing.Size(656, 366);
            executionsTab.TabIndex = 2;
            executionsTab.Text = "Executions";
            executionsTab.UseVisualStyleBackColor = true;
            // 
            // executionsListView
            // 
            executionsListView.BorderStyle = BorderStyle.None;
            executionsListView.Dock = DockStyle.Fill;
            executionsListView.FullRowSelect = true;
            executionsListView.GridLines = true;
            executionsListView.Location = new System.Drawing.Point(3, 3);
            executionsListView.Name = "executionsListView";
            executionsListView.Size = new System.Drawing.Size(650, 360);
            executionsListView.TabIndex = 0;
            executionsListView.UseCompatibleStateImageBehavior = false;
            executionsListView.View = View.Details;
            // 
            // accountsTab
            // 
            accountsTab.Controls.Add(accountsListView);
            accountsTab.Location = new System.Drawing.Point(4, 22);
            accountsTab.Name = "accountsTab";
            accountsTab.Padding = new Padding(3);
            accountsTab.Size = new System.Drawing.Size(656, 366);
            accountsTab.TabIndex = 3;
            accountsTab.Text = "Accounts";
            accountsTab.UseVisualStyleBackColor = true;
            // 
            // accountsListView
            // 
            accountsListView.BorderStyle = BorderStyle.None;
            accountsListView.Dock = DockStyle.Fill;
            accountsListView.FullRowSelect = true;
            accountsListView.GridLines = true;
            accountsListView.Location = new System.Drawing.Point(3, 3);
            accountsListView.Name = "accountsListView";
            accountsListView.Size = new System.Drawing.Size(650, 360);
            accountsListView.TabIndex = 0;
            accountsListView.UseCompatibleStateImageBehavior = false;
            accountsListView.View = View.Details;
            // 
            // messagesTab
            // 
            messagesTab.Controls.Add(messagesListView);
            messagesTab.Location = new System.Drawing.Point(4, 22);
            messagesTab.Name = "messagesTab";
            messagesTab.Padding = new Padding(3);
            messagesTab.Size = new System.Drawing.Size(656, 366);
            messagesTab.TabIndex = 4;
            messagesTab.Text = "Messages";
            messagesTab.UseVisualStyleBackColor = true;
            // 
            // messagesListView
            // 
            messagesListView.BorderStyle = BorderStyle.None;
            messagesListView.Dock = DockStyle.Fill;
            messagesListView.FullRowSelect = true;
            messagesListView.GridLines = true;
            messagesListView.Location = new System.Drawing.Point(3, 3);
            messagesListView.Name = "messagesListView";
            messagesListView.Size = new System.Drawing.Size(650, 360);
            messagesListView.TabIndex = 0;
            messagesListView.UseCompatibleStateImageBehavior = false;
            messagesListView.View = View.Details;
            // 
            // AccountManager
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(664, 438);
            Controls.Add(accountManagerGrid);
            Controls.Add(statusStrip1);
            Controls.Add(menuStrip1);
            MainMenuStrip = menuStrip1;
            Name = "AccountManager";
            Text = "Account Manager";
            FormClosing += AccountManager_FormClosing;
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            accountManagerGrid.ResumeLayout(false);
            ordersTab.ResumeLayout(false);
            ordersContextMenu.ResumeLayout(false);
            positionsTab.ResumeLayout(false);
            executionsTab.ResumeLayout(false);
            accountsTab.ResumeLayout(false);
            messagesTab.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
