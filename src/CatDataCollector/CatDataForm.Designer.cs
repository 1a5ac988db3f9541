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
            this.optionsDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.optionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataFilterMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.selectColumnsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.secondSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.refreshButton = new System.Windows.Forms.ToolStripButton();
            this.exportButton = new System.Windows.Forms.ToolStripButton();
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
            this.optionsDropDownButton,
            this.secondSeparator,
            this.refreshButton,
            this.exportButton,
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
            // optionsDropDownButton
            // 
            this.optionsDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.optionsDropDownButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsMenuItem,
            this.dataFilterMenuItem,
            this.menuSeparator,
            this.selectColumnsMenuItem});
            this.optionsDropDownButton.Name = "optionsDropDownButton";
            this.optionsDropDownButton.Text = "Options: ";
            // 
            // optionsMenuItem
            // 
            this.optionsMenuItem.Name = "optionsMenuItem";
            this.optionsMenuItem.Text = "Options...";
            this.optionsMenuItem.Click += new System.EventHandler(this.OnOpenOptionsClick);
            // 
            // dataFilterMenuItem
            // 
            this.dataFilterMenuItem.Name = "dataFilterMenuItem";
            this.dataFilterMenuItem.Text = "Data Filter...";
            this.dataFilterMenuItem.Click += new System.EventHandler(this.OnOpenDataFilterClick);
            // 
            // selectColumnsMenuItem
            // 
            this.selectColumnsMenuItem.Name = "selectColumnsMenuItem";
            this.selectColumnsMenuItem.Text = "Select Columns...";
            this.selectColumnsMenuItem.Click += new System.EventHandler(this.OnOpenFieldChooserClick);
            // 
            // refreshButton
            // 
            this.refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Text = "Refresh Data";
            this.refreshButton.Click += new System.EventHandler(this.HandleDisplayChanged);
            // 
            // exportButton
            // 
            this.exportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.exportButton.Name = "exportButton";
            this.exportButton.Text = "Export";
            this.exportButton.Click += new System.EventHandler(this.OnExportClick);
            // 
            // chooseFieldsButton
            // 
            this.chooseFieldsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.chooseFieldsButton.Name = "chooseFieldsButton";
            this.chooseFieldsButton.Text = "Save Options";
            this.chooseFieldsButton.Click += new System.EventHandler(this.OnOpenFieldChooserClick);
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
