namespace CatDataCollector
{
    partial class CatDataForm
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.referenceButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.firstSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.exportDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.exportSelectedMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.exportReferenceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.secondSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.filterButton = new System.Windows.Forms.ToolStripButton();
            this.filterButton2 = new System.Windows.Forms.ToolStripButton();
            this.chooseFieldsButton = new System.Windows.Forms.ToolStripButton();
            this.kmlButton = new System.Windows.Forms.ToolStripButton();
            this.dataGrid = new System.Windows.Forms.DataGridView();
            this.statusBar = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.exportDialog = new System.Windows.Forms.SaveFileDialog();
            this.mainToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
            this.statusBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.referenceButton,
            this.firstSeparator,
            this.exportDropDownButton,
            this.secondSeparator,
            this.filterButton,
            this.filterButton2,
            this.chooseFieldsButton,
            this.kmlButton});
            this.mainToolStrip.Location = new System.Drawing.Point(0, 0);
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.Size = new System.Drawing.Size(1000, 25);
            this.mainToolStrip.TabIndex = 0;
            // 
            // referenceButton
            // 
            this.referenceButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.referenceButton.Name = "referenceButton";
            this.referenceButton.Text = "Reference: ";
            this.referenceButton.DropDownOpening += new System.EventHandler(this.OnSelectedRowReferenceSet);
            this.referenceButton.DropDownOpened += new System.EventHandler(this.OnReferenceControlFocus);
            this.referenceButton.DropDownClosed += new System.EventHandler(this.OnFormFocusRequested);
            // 
            // exportDropDownButton
            // 
            this.exportDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.exportDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exportSelectedMenuItem,
            this.exportAllMenuItem,
            this.menuSeparator,
            this.exportReferenceMenuItem});
            this.exportDropDownButton.Name = "exportDropDownButton";
            this.exportDropDownButton.Text = "Options: ";
            // 
            // exportSelectedMenuItem
            // 
            this.exportSelectedMenuItem.Name = "exportSelectedMenuItem";
            this.exportSelectedMenuItem.Text = "Options...";
            this.exportSelectedMenuItem.Click += new System.EventHandler(this.OnOpenFilterClick);
            // 
            // exportAllMenuItem
            // 
            this.exportAllMenuItem.Name = "exportAllMenuItem";
            this.exportAllMenuItem.Text = "Data Filter...";
            this.exportAllMenuItem.Click += new System.EventHandler(this.OnOpenSettingsClick);
            // 
            // exportReferenceMenuItem
            // 
            this.exportReferenceMenuItem.Name = "exportReferenceMenuItem";
            this.exportReferenceMenuItem.Text = "Select Columns...";
            this.exportReferenceMenuItem.Click += new System.EventHandler(this.OnOpenSelectionClick);
            // 
            // filterButton
            // 
            this.filterButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.filterButton.Name = "filterButton";
            this.filterButton.Text = "Refresh Data";
            this.filterButton.Click += new System.EventHandler(this.HandleDisplayChanged);
            // 
            // filterButton2
            // 
            this.filterButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.filterButton2.Name = "filterButton2";
            this.filterButton2.Text = "Export";
            this.filterButton2.Click += new System.EventHandler(this.OnExportClick);
            // 
            // chooseFieldsButton
            // 
            this.chooseFieldsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.chooseFieldsButton.Name = "chooseFieldsButton";
            this.chooseFieldsButton.Text = "Save Options";
            this.chooseFieldsButton.Click += new System.EventHandler(this.OnOpenSelectionClick);
            // 
            // kmlButton
            // 
            this.kmlButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.kmlButton.Name = "kmlButton";
            this.kmlButton.Text = "Print";
            this.kmlButton.Click += new System.EventHandler(this.OnKmlOptionsClicked);
            // 
            // dataGrid
            // 
            this.dataGrid.AllowUserToAddRows = false;
            this.dataGrid.AllowUserToDeleteRows = false;
            this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGrid.Location = new System.Drawing.Point(0, 25);
            this.dataGrid.Name = "dataGrid";
            this.dataGrid.ReadOnly = true;
            this.dataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGrid.Size = new System.Drawing.Size(1000, 553);
            this.dataGrid.TabIndex = 1;
            this.dataGrid.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // statusBar
            // 
            this.statusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusBar.Location = new System.Drawing.Point(0, 578);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(1000, 22);
            this.statusBar.TabIndex = 2;
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            // 
            // exportDialog
            // 
            this.exportDialog.DefaultExt = "kml";
            this.exportDialog.Filter = "KML files (*.kml)|*.kml|All files (*.*)|*.*";
            // 
            // CatDataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 600);
            this.Controls.Add(this.dataGrid);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.mainToolStrip);
            this.KeyPreview = true;
            this.Name = "CatDataForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "CatDataForm";
            this.Text = "Category 15 - Data Collection";
            this.Activated += new System.EventHandler(this.OnFormActivated);
            this.Load += new System.EventHandler(this.HandleFormLoad);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnFormKeyDown);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
