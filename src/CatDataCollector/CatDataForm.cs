/*
 * A Windows Forms window shows database records in a grid and runs three background jobs:
 * populating the grid, gathering reference data and exporting rows. Each job follows the same
 * pattern. Two manual-reset events are reset, a new named thread builds a process object from
 * those events and this form, and the UI thread shows the please wait form modally. When the job
 * ends, FinishPopulate, FinishReference or FinishExport is reachable through a public delegate
 * field; it rebinds the grid where needed and closes the wait form. The field chooser, data filter
 * and options dialogs all report changes to one handler, which restarts population.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using CatCommon.ExceptionLog;
using CatCommon.LanguageData;

using CatDataCollector.CatDataEvent;
using CatDataCollector.CatDataTable;
using CatDataCollector.FieldChooserForm;
using CatDataCollector.ReferenceControl;
using CatDataCollector.DataFilterForm;
using CatDataCollector.OptionsForm;
using CatDataCollector.PleaseWaitForm;
using CatDataCollector.PopulateProcess;
using CatDataCollector.ReferenceProcess;

using EmbeddedResources;

namespace CatDataCollector
{
    public partial class CatDataForm : Form
    {
        /// <summary>
        /// Namespace URIs of KML 2.2 and its Google extension schema, kept as constants next to the
        /// export that writes KML files.
        /// </summary>
        private const String KmlNamespace = "http://www.opengis.net/kml/2.2";
        private const String GoogleExtNamespace = "http://www.google.com/kml/ext/2.2";

        /// <summary>
        /// These dialogs and the wait form are created once in the constructor and reused for every
        /// job, so state held inside them survives between runs.
        /// </summary>
        private FieldChooserForm.FieldChooserForm fieldChooser;
        private DataFilterForm.DataFilterForm dataFilter;
        private OptionsForm.OptionsForm options;
        private PleaseWaitForm.PleaseWaitForm waitForm;
        private ReferenceControl.ReferenceControl referenceControl;
        /// <summary>
        /// The reference control is wrapped in a tool strip host placed inside a custom drop-down,
        /// so it appears under the reference button instead of as a menu.
        /// </summary>
        private ToolStripControlHost referenceHost;
        private ToolStripDropDown referenceDropDown;

        /// <summary>
        /// These three values start empty in the constructor, so code that reads them before any
        /// reference is chosen sees empty strings, not null.
        /// </summary>
        private string referenceValue;
        private string plantNumberValue;
        private string freeTextValue;

        /// <summary>
        /// Each worker thread has its own pair of manual-reset events and its own completion
        /// delegate, so the populate, reference and export jobs never share signalling objects.
        /// </summary>
        private Thread populateWorker;
        private ManualResetEvent populateStarted;
        private ManualResetEvent populateFinished;
        /// <summary>
        /// The completion delegate is public so that code outside this form, given the form
        /// instance, can call back into it.
        /// </summary>
        public PopulateThreadFinished mPopulateThreadFinished;

        private Thread referenceWorker;
        private ManualResetEvent referenceStarted;
        private ManualResetEvent referenceFinished;
        public ReferenceThreadFinished mReferenceThreadFinished;

        private Thread exportWorker;
        private ManualResetEvent exportStart;
        private ManualResetEvent exportDone;
        public ExportThreadFinished mExportThreadFinished;

        /// <summary>
        /// Set from the save dialog just before the export thread starts; it stays empty until the
        /// first export.
        /// </summary>
        private string exportFileName;
        /// <summary>
        /// Checked once in HandleFormLoad before any data is loaded.
        /// </summary>
        private bool exitRequested;

        private IContainer components;
        private ToolStrip mainToolStrip;
        private ToolStripButton exportButton;
        private DataGridView dataGrid;
        private StatusStrip statusBar;
        private SaveFileDialog exportDialog;
        private ToolStripStatusLabel statusLabel;
        private ToolStripButton refreshButton;
        private ToolStripDropDownButton optionsDropDownButton;
        private ToolStripMenuItem optionsMenuItem;
        private ToolStripMenuItem dataFilterMenuItem;
        private ToolStripSeparator menuSeparator;
        private ToolStripMenuItem selectColumnsMenuItem;
        private ToolStripButton chooseFieldsButton;
        private ToolStripSeparator secondSeparator;
        private ToolStripButton kmlButton;
        private ToolStripDropDownButton referenceButton;
        private ToolStripSeparator firstSeparator;

        /// <summary>
        /// Column captions are read from the string table by numeric id when fields are
        /// initialised, which happens before the constructor body runs.
        /// </summary>
        private string serialNumberColumn = StringTable.ReadString(16526);
        private string schemaColumn = StringTable.ReadString(16553);
        private string descriptionColumn = StringTable.ReadString(16568);
        private string plantNumberColumn = StringTable.ReadString(16595);
        private string freeTextColumn = StringTable.ReadString(16620);
        private string dateColumn = StringTable.ReadString(11209);
        private string timeColumn = StringTable.ReadString(11218);
        private string rtcUpdatedColumn = StringTable.ReadString(13005);
        private string depthColumn = StringTable.ReadString(14706);
        private string signalStrengthColumn = StringTable.ReadString(12963);
        private string powerSignalColumn = StringTable.ReadString(16639);
        private string radioSignalColumn = StringTable.ReadString(16650);
        private string genny33SignalColumn = StringTable.ReadString(16661);
        private string gennyHFSignalColumn = StringTable.ReadString(16686);
        private string sensitivityControlColumn = StringTable.ReadString(12812);
        private string operatingModeColumn = StringTable.ReadString(12803);
        private string lineSondeDepthColumn = StringTable.ReadString(12782);
        private string userStrikeAlertColumn = StringTable.ReadString(16703);
        private string swingWarningColumn = StringTable.ReadString(13133);
        private string strikeAlertWarningColumn = StringTable.ReadString(13218);
        private string batteryStatusColumn = StringTable.ReadString(13049);
        private string dopStatusColumn = StringTable.ReadString(13028);
        private string overloadWarningColumn = StringTable.ReadString(13160);
        private string bladeAngleColumn = StringTable.ReadString(13078);
        private string paddleAngleColumn = StringTable.ReadString(13108);
        private string powerAudioIndicatorColumn = StringTable.ReadString(13259);
        private string radioAudioIndicatorColumn = StringTable.ReadString(13302);
        private string genny33AudioIndicatorColumn = StringTable.ReadString(13345);
        private string gennyHFAudioIndicatorColumn = StringTable.ReadString(13394);
        private string register1Column = StringTable.ReadString(16738);
        private string register2Column = StringTable.ReadString(16759);
        private string register3Column = StringTable.ReadString(16780);
        private string register4Column = StringTable.ReadString(16801);
        private string gpsDateColumn = StringTable.ReadString(16822);
        private string utcColumn = StringTable.ReadString(207);
        private string accuracyColumn = StringTable.ReadString(16839);
        private string altitudeColumn = StringTable.ReadString(16878);
        private string geoidIdColumn = StringTable.ReadString(16895);
        private string dgpsTimeColumn = StringTable.ReadString(16906);
        private string dgpsIdColumn = StringTable.ReadString(16925);
        private string geoidUnitsColumn = StringTable.ReadString(16940);
        private string gpsFixColumn = StringTable.ReadString(16963);
        private string numberSatellitesColumn = StringTable.ReadString(16978);
        private string altitudeUnitsColumn = StringTable.ReadString(17019);
        private string latitudeColumn = StringTable.ReadString(17048);
        private string longitudeColumn = StringTable.ReadString(17065);
        private string timeReferenceColumn = StringTable.ReadString(17084);
        private string headingColumn = StringTable.ReadString(17113);
        private string groundSpeedColumn = StringTable.ReadString(17128);

        /// <summary>
        /// The constructor creates the event pairs and completion delegates, wires every dialog's
        /// display event to HandleDisplayChanged, and builds the reference drop-down. No worker
        /// starts here; the first one starts when the form loads.
        /// </summary>
        public CatDataForm()
        {        
            // Cleared before InitializeComponent, so any handler that runs during designer setup
            // sees false.
            exitRequested = false;

            InitializeComponent();

            //
            // Populate logic
            //
            populateStarted = new ManualResetEvent(false);
            populateFinished = new ManualResetEvent(false);

            // The delegate wraps FinishPopulate; because that method touches the grid and the wait
            // form, it has to run on the thread that created them.
            mPopulateThreadFinished = new PopulateThreadFinished(FinishPopulate);

            //
            // Reference logic
            //
            referenceStarted = new ManualResetEvent(false);
            referenceFinished = new ManualResetEvent(false);

            mReferenceThreadFinished = new ReferenceThreadFinished(FinishReference);

            //
            // Export logic
            //
            exportStart = new ManualResetEvent(false);
            exportDone = new ManualResetEvent(false);

            mExportThreadFinished = new ExportThreadFinished(FinishExport);

            //
            // Instantiate field chooser
            // 
            fieldChooser = new FieldChooserForm.FieldChooserForm();
            // Closing or changing the field chooser triggers HandleDisplayChanged, which reloads
            // all data, not just the column layout.
            fieldChooser.SetDisplayEvent(new CatDataEvent.CatDataEvent.DisplayEventHandler(HandleDisplayChanged));

            //
            // Instantiate data filter
            //
            dataFilter = new DataFilterForm.DataFilterForm();
            dataFilter.SetDisplayEvent(new CatDataEvent.CatDataEvent.DisplayEventHandler(HandleDisplayChanged));

            //
            // Instantiate options form
            //
            options = new OptionsForm.OptionsForm();
            options.SetDisplayEvent(new CatDataEvent.CatDataEvent.DisplayEventHandler(HandleDisplayChanged));

            //
            // Create the please wait form
            //
            waitForm = new PleaseWaitForm.PleaseWaitForm();

            //
            // Default values
            //
            exportFileName = String.Empty;
            referenceValue = String.Empty;
            plantNumberValue = String.Empty;
            freeTextValue = String.Empty;

            //
            // Initialize reference control and dropdown
            //
            referenceControl = new ReferenceControl.ReferenceControl();
            referenceHost = new ToolStripControlHost(referenceControl);
            referenceDropDown = new ToolStripDropDown();            
            // Changes made in the reference control come back through OnReferenceChanged.
            referenceControl.SetReferenceEvent(new CatDataEvent.CatDataEvent.ReferenceEventHandler(OnReferenceChanged));
            referenceDropDown.Items.Add(referenceHost);
            // Assigning the custom drop-down makes the button's arrow open the hosted reference
            // control.
            referenceButton.DropDown = referenceDropDown;

        }// CatDataForm method

        /// <summary>
        /// Runs when the form loads. Because StartPopulate blocks in the wait form's ShowDialog
        /// until population finishes, the language text is applied only after the first load
        /// completes.
        /// </summary>
        private void HandleFormLoad(object sender, EventArgs e)
        {
            try
            {
                // When an exit has been requested, Application.Exit is called before any data is
                // gathered.
                if (exitRequested)
                {
                    Application.Exit();
                }

                StartPopulate();
                ApplyLanguageText(this, new EventArgs());
            }
            catch (Exception ex)
            {
                // Any failure during load is logged rather than shown, so the form still opens.
                ExceptionLog.Instance.Write(StringTable.ReadString(4726), ex);
            }
        }

        //
        // ApplyLanguageText updates the language of the form
        //
        private void ApplyLanguageText(object sender, EventArgs e)
        {

            // Every caption is set from a lookup name paired with English text. One try block
            // covers all of them, so the first failing lookup leaves the remaining captions
            // unchanged.
            try
            {
                this.Text = LanguageData.Instance.GetTagFromName("catDataForm", "Category 15 - Data Collection");

                //
                // Complex ToolStrip Items
                //
                referenceButton.Text = LanguageData.Instance.GetTagFromName("referenceToolStripDropdownButton", "Reference") + ": ";
                referenceButton.ToolTipText = LanguageData.Instance.GetTagFromName("referenceToolStripDropDownButtonTooltip", "Click on drop down to change or create new reference");

                //
                // ToolStripButtons
                //
                exportButton.Text = LanguageData.Instance.GetTagFromName("exportData", "Export");
                exportButton.ToolTipText = LanguageData.Instance.GetTagFromName("exportDataTooltip", "Press button to export data");

                refreshButton.Text = LanguageData.Instance.GetTagFromName("refreshData", "Refresh Data");
                refreshButton.ToolTipText = LanguageData.Instance.GetTagFromName("refreshDataTooltip", "Press button to refresh data from the database");

                chooseFieldsButton.Text = LanguageData.Instance.GetTagFromName("saveCorridor", "Save Options");
                chooseFieldsButton.ToolTipText = LanguageData.Instance.GetTagFromName("saveCorridorTooltip", "Press button to save all options to an XML file of Arcview parking corridor(s)");

                kmlButton.Text = LanguageData.Instance.GetTagFromName("print", "Print");
                kmlButton.ToolTipText = LanguageData.Instance.GetTagFromName("printTooltip", "Press button to print Category 15 data");

                //
                // DataGridView control
                //
                dataGrid.TopLeftHeaderCell.Value = LanguageData.Instance.GetTagFromName("dataGridView", "Records");
                dataGrid.TopLeftHeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                // A new bold Font is built from the grid's own font, so the header keeps the
                // grid's typeface and size.
                dataGrid.TopLeftHeaderCell.Style.Font = new Font(dataGrid.Font, FontStyle.Bold);

                //
                // Drop-Down
                //
                optionsDropDownButton.Text = LanguageData.Instance.GetTagFromName("optionsDropdown", "Options") + ": ";

                // Only tooltips are set on these menu items; their Text comes from elsewhere.
                optionsMenuItem.ToolTipText = LanguageData.Instance.GetTagFromName("limitRecordsTooltip", "Limit data (User defined)");
                dataFilterMenuItem.ToolTipText = LanguageData.Instance.GetTagFromName("queryWizardTooltip", "Filter data with the Query Wizard");
                selectColumnsMenuItem.ToolTipText = LanguageData.Instance.GetTagFromName("selectColumnsTooltip", "Select Columns (Attributes)");

            }catch (Exception ex)
            {
                ExceptionLog.Instance.Write("CatDataForm:UpdateLanguage\n", ex);
            }

        }

        //
        // Refresh
        //
        private void HandleDisplayChanged(object sender, EventArgs e)
        {
            try
            {
                //
                // Restart the data gathering
                //
                StartPopulate();
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("CatDataForm:DataModified\n", ex);
            }
        }

        /// <summary>
        /// StartPopulate resets the data table and launches a data gathering thread.
        /// While the thread is running, the please wait form is shown.
        /// </summary>
        private void StartPopulate()
        {
            try 
            {
                //
                // Reset table
                //
                CatDataTable.CatDataTable.Instance.mRows = 0;
                CatDataTable.CatDataTable.Instance.mColumns = 0;
                ScrollToFirstColumn();
                // DataSource must be cleared first, because DataGridView does not allow Rows.Clear
                // while it is bound to a data source.
                dataGrid.DataSource = null;
                dataGrid.Rows.Clear();

                //
                // Run the thread which gathers the data from the database
                //
                populateStarted.Reset();
                populateFinished.Reset();
                // A new Thread is created on each refresh, because a .NET thread cannot be started
                // twice.
                populateWorker = new Thread(new ThreadStart(RunPopulateProcess));
                populateWorker.Name = "Data Populate Thread";
                populateWorker.Start();

                //
                // Show please wait form while data gathering is going on
                //
                waitForm.ShowDialog();

            }catch(Exception ex)
            {
                ExceptionLog.Instance.Write("CatDataForm:RefreshData\n", ex);
            }

        }// StartPopulate method

        /// <summary>
        /// Runs on the worker thread. The process object gets both events and this form, and the
        /// form's public completion delegate is how it can report back.
        /// </summary>
        private void RunPopulateProcess()
        {
            try 
            {
                PopulateProcess.PopulateProcess populateLogic = new PopulateProcess.PopulateProcess(populateStarted, populateFinished, this);
                populateLogic.Run();
            }catch(Exception ex)
            {
                // The catch stops an exception from escaping the thread procedure; in .NET an
                // unhandled exception on any thread ends the process.
                ExceptionLog.Instance.Write("CatDataForm:PopulateThreadMethod\n", ex);
            }
        }

        //
        // FinishPopulate delegate method
        //
        private void FinishPopulate()
        {
            try 
            {

                dataGrid.DataSource = CatDataTable.CatDataTable.Instance.mDataTable;
                foreach (DataGridViewColumn column in dataGrid.Columns)
                {
                    // Every column is unfrozen after binding, so horizontal scrolling moves all
                    // columns.
                    column.Frozen = false;
                }//foreach

                //
                // Set the row and column header labels
                //
                SetRowColumnLabels();
                
                //
                // Close the wait form, now or, if it has not shown yet, as soon as it shows
                //
                waitForm.Close(true);

            }catch(Exception ex)
            {
                ExceptionLog.Instance.Write("CatDataForm:PopulateFinished\n", ex);
            }
        }

        /// <summary>
        /// StartReference resets the data table counters and launches a thread to gather the reference data.
        /// </summary>
        private void StartReference()
        {
            try
            {
                //
                // Reset table
                //
                CatDataTable.CatDataTable.Instance.mRows = 0;
                CatDataTable.CatDataTable.Instance.mColumns = 0;

                //
                // Run the thread which gathers the data from the database
                //
                referenceStarted.Reset();
                // Both events are reset before the thread starts, for the same reason as in
                // StartPopulate.
                referenceFinished.Reset();
                referenceWorker = new Thread(new ThreadStart(RunReferenceProcess));
                referenceWorker.Name = "Data Reference Thread";
                referenceWorker.Start();

                //
                // Show wait form while data gathering is going on
                //
                waitForm.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("CatDataForm:ReferenceRefreshData\n", ex);
            }

        }// StartReference method

        /// <summary>
        /// Worker-thread entry for the reference job; any exception is logged instead of ending the
        /// process.
        /// </summary>
        private void RunReferenceProcess()
        {
            try
            {
                ReferenceProcess.ReferenceProcess referenceLogic = new ReferenceProcess.ReferenceProcess(referenceStarted, referenceFinished, this);
                referenceLogic.Run();
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("CatDataForm:ReferenceThreadMethod\n", ex);
            }
        }

        //
        // FinishReference delegate method
        //
        private void FinishReference()
        {
            try
            {
                dataGrid.DataSource = CatDataTable.CatDataTable.Instance.mDataTable;
                foreach (DataGridViewColumn column in dataGrid.Columns)
                {
                    column.Frozen = false;
                }//foreach

                //
                // Set the row and column header labels
                //
                SetRowColumnLabels();

                //
                // Close the wait form
                //
                waitForm.Close(true);

            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("CatDataForm:ReferenceFinished\n", ex);
            }
        }

        /// <summary>
        /// The export button asks for a KML file, then writes the selected rows to it on a worker
        /// thread while the please wait form is shown.
        /// </summary>
        private void OnExportClick(object sender, EventArgs e)
        {
            try
            {
                if (exportDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The chosen path is stored in a field before the worker starts, so it is already
                // set when the export thread begins.
                exportFileName = exportDialog.FileName;

                // The export event pair is reset for each export, so a signal left over from an
                // earlier export is not seen by the new thread.
                exportStart.Reset();
                exportDone.Reset();
                exportWorker = new Thread(new ThreadStart(RunExportThread));
                exportWorker.Name = "Data Export Thread";
                exportWorker.Start();

                // Blocks this handler until FinishExport closes the wait form.
                waitForm.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("CatDataForm:Export\n", ex);
            }
        }

        /// <summary>
        /// Worker-thread entry for the export; it passes the export events and this form to the
        /// export logic and logs any exception.
        /// </summary>
        private void RunExportThread()
        {
            try
            {
                Export.ExportThread exportLogic = new Export.ExportThread(exportStart, exportDone, this);
                exportLogic.Run();
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("CatDataForm:ExportThreadMethod\n", ex);
            }
        }

        //
        // FinishExport delegate method
        //
        private void FinishExport()
        {
            try
            {
                waitForm.Close(true);
            }
            catch (Exception ex)
            {
                ExceptionLog.Instance.Write("CatDataForm:ExportFinished\n", ex);
            }
        }

    }// CatDataForm class

}// namespace CatDataCollector
