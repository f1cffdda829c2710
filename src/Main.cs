/*
 * Drives a five-page wizard that records browser HTTP traffic through a local Fiddler proxy, binds
 * recorded query and post values to rows of an OLE DB data source, edits or deletes requests,
 * saves or loads the result as a binary .rider file, and replays it with concurrent
 * BackgroundWorkers while a grid aggregates timings and statuses. Data moves from working copies
 * (tempHttpRecords, tempDataSource) into the committed httpScenario as each page's CloseFromNext
 * handler runs, so pages rely on being left through Next in order. The design page's expandos are
 * keyed by record Id, and saving or leaving that page rebuilds the record list from them. Each
 * replay worker receives a Clone of the scenario and returns per-record results, which the
 * UI-thread completion handler merges into the httpResults table, while a timer bounds how long
 * finished workers are replaced.
 */
using Gui.Wizard;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using Fiddler;
using System.Data.OleDb;
using System.Runtime.Serialization.Formatters.Binary;
using HttpRider.Properties;
using XPExplorerBar;
using System.Drawing;
using System.Configuration;
using System.Threading;

namespace HttpRider
{
    /// <summary>
    /// The main window; every wizard step shares the fields below, and each page's Show and Close
    /// handlers read or write them.
    /// </summary>
    public class Main : Form
    {
        #region Components

        /// <summary>
        /// Holds components created with a container, such as timerTest, so Dispose can release
        /// them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Wizard wizard;
        private WizardPage wizardPageDataSource;
        private Header headerDataSource;
        private TextBox textBoxConnectionString;
        private Label labelConnectionString;
        private Label labelQuery;
        private TextBox textBoxQuery;
        private DataGridView dataGridViewDataSource;
        private Button buttonGet;
        private WizardPage wizardPageRecord;
        private Header headerRecord;
        private ListBox listBoxRecord;
        private Button buttonClear;
        private Button buttonStop;
        private Button buttonStart;
        private TextBox textBoxAllowRegexFilter;
        private Label labelRegexFilter;
        private WizardPage wizardPageDesign;
        private Header headerDesign;
        private TaskPane taskPaneDesign;
        private WizardPage wizardPageTest;
        private Header headerTest;
        private Button buttonRunTest;
        private NumericUpDown numericUpDownElapseTime;
        private Label labelElapseTime;
        private NumericUpDown numericUpDownConcurrentThreads;
        private Label labelConcurrentThreads;
        private DataGridView dataGridViewResults;
        private WizardPage wizardPageStartup;
        private Header headerStartup;
        private Label labelScenarioLoadResult;
        private Button buttonLoadScenario;
        private TextBox textBoxScenarioFilePath;
        private OpenFileDialog openFileDialogScenario;
        private RadioButton radioButtonCreateScenario;
        private RadioButton radioButtonLoadScenario;
        private Panel panelLoadScenarioContainer;
        private CheckBox checkBoxSkipToDesign;
        private Button buttonSave;
        private SaveFileDialog saveFileDialogScenario;
        private LinkLabel linkLabelSqlDemo;
        private LinkLabel linkLabelXlsDemo;
        private LinkLabel linkLabelCsvDemo;
        private TextBox textBoxNotAllowRegexFilter;
        private Label labelNotAllowRegexFilter;
        private Panel panelTestControl;
        /// <summary>
        /// Committed scenario: created or loaded when leaving the startup page, then given the data
        /// source and the GET/POST records as later pages are left, and read by the design and test
        /// pages.
        /// </summary>
        private HttpScenario httpScenario;
        private System.Windows.Forms.Timer timerTest;
        private Label labelRequestTimeout;
        private NumericUpDown numericUpDownRequestTimeout;
        private Label labelRequestSleep;
        private NumericUpDown numericUpDownRequestSleep;
        private LinkLabel linkLabelFiddler;
        private Label labelAcknowledgements;
        private LinkLabel linkLabelWizard;
        private LinkLabel linkLabelXPBar;
        private LinkLabel linkLabelAgility;
        private Label labelTemplates;
        private Label labelHttpsNotSupported;
        private Button buttonStopTest;

        // the source data
        private List<HttpRecord> tempHttpRecords;
        /// <summary>
        /// Working copy of the data source, set from a loaded scenario or rebuilt from the grid
        /// when the data source page is left; like tempHttpRecords it survives Back navigation so
        /// the page can be redrawn from it.
        /// </summary>
        private DataTable tempDataSource;
        // the test results
        private DataTable httpResults;
        /// <summary>
        /// Shown only while the proxy is recording; labelRunning plays the same part while a test
        /// runs.
        /// </summary>
        private Label labelRecording;
        private Label labelRunning;

        /// <summary>
        /// Releases the container's components before the base form's own disposal; the null check
        /// covers a form whose InitializeComponent never completed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls; the order given to wizard.Pages (startup, data source, record,
        /// design, test) is the step order, and each page's ShowFromNext and ShowFromBack share one
        /// handler so it redraws from the same state either way. The starting states matter:
        /// create-scenario is checked, the load panel, Get and both stop buttons begin disabled,
        /// and skip-to-design starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.wizard = new Wizard();
            this.wizardPageRecord = new WizardPage();
            this.labelRecording = new System.Windows.Forms.Label();
            this.labelHttpsNotSupported = new System.Windows.Forms.Label();
            this.textBoxNotAllowRegexFilter = new System.Windows.Forms.TextBox();
            this.labelNotAllowRegexFilter = new System.Windows.Forms.Label();
            this.listBoxRecord = new System.Windows.Forms.ListBox();
            this.buttonClear = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonStart = new System.Windows.Forms.Button();
            this.textBoxAllowRegexFilter = new System.Windows.Forms.TextBox();
            this.labelRegexFilter = new System.Windows.Forms.Label();
            this.headerRecord = new Header();
            this.wizardPageDataSource = new WizardPage();
            this.labelTemplates = new System.Windows.Forms.Label();
            this.linkLabelCsvDemo = new System.Windows.Forms.LinkLabel();
            this.linkLabelSqlDemo = new System.Windows.Forms.LinkLabel();
            this.linkLabelXlsDemo = new System.Windows.Forms.LinkLabel();
            this.textBoxConnectionString = new System.Windows.Forms.TextBox();
            this.labelConnectionString = new System.Windows.Forms.Label();
            this.labelQuery = new System.Windows.Forms.Label();
            this.textBoxQuery = new System.Windows.Forms.TextBox();
            this.dataGridViewDataSource = new System.Windows.Forms.DataGridView();
            this.buttonGet = new System.Windows.Forms.Button();
            this.headerDataSource = new Header();
            this.wizardPageStartup = new WizardPage();
            this.linkLabelWizard = new System.Windows.Forms.LinkLabel();
            this.linkLabelXPBar = new System.Windows.Forms.LinkLabel();
            this.linkLabelAgility = new System.Windows.Forms.LinkLabel();
            this.linkLabelFiddler = new System.Windows.Forms.LinkLabel();
            this.labelAcknowledgements = new System.Windows.Forms.Label();
            this.panelLoadScenarioContainer = new System.Windows.Forms.Panel();
            this.checkBoxSkipToDesign = new System.Windows.Forms.CheckBox();
            this.textBoxScenarioFilePath = new System.Windows.Forms.TextBox();
            this.buttonLoadScenario = new System.Windows.Forms.Button();
            this.radioButtonCreateScenario = new System.Windows.Forms.RadioButton();
            this.radioButtonLoadScenario = new System.Windows.Forms.RadioButton();
            this.labelScenarioLoadResult = new System.Windows.Forms.Label();
            this.headerStartup = new Header();
            this.wizardPageTest = new WizardPage();
            this.buttonStopTest = new System.Windows.Forms.Button();
            this.dataGridViewResults = new System.Windows.Forms.DataGridView();
            this.panelTestControl = new System.Windows.Forms.Panel();
            this.labelRequestTimeout = new System.Windows.Forms.Label();
            this.numericUpDownRequestTimeout = new System.Windows.Forms.NumericUpDown();
            this.labelRequestSleep = new System.Windows.Forms.Label();
            this.numericUpDownRequestSleep = new System.Windows.Forms.NumericUpDown();
            this.labelConcurrentThreads = new System.Windows.Forms.Label();
            this.buttonRunTest = new System.Windows.Forms.Button();
            this.numericUpDownConcurrentThreads = new System.Windows.Forms.NumericUpDown();
            this.labelElapseTime = new System.Windows.Forms.Label();
            this.numericUpDownElapseTime = new System.Windows.Forms.NumericUpDown();
            this.headerTest = new Header();
            this.wizardPageDesign = new WizardPage();
            this.buttonSave = new System.Windows.Forms.Button();
            this.taskPaneDesign = new XPExplorerBar.TaskPane();
            this.headerDesign = new Header();
            this.openFileDialogScenario = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogScenario = new System.Windows.Forms.SaveFileDialog();
            this.timerTest = new System.Windows.Forms.Timer(this.components);
            this.labelRunning = new System.Windows.Forms.Label();
            this.wizard.SuspendLayout();
            this.wizardPageRecord.SuspendLayout();
            this.wizardPageDataSource.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDataSource)).BeginInit();
            this.wizardPageStartup.SuspendLayout();
            this.panelLoadScenarioContainer.SuspendLayout();
            this.wizardPageTest.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewResults)).BeginInit();
            this.panelTestControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRequestTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRequestSleep)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownConcurrentThreads)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownElapseTime)).BeginInit();
            this.wizardPageDesign.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.taskPaneDesign)).BeginInit();
            this.SuspendLayout();
            // 
            // wizard
            // 
            this.wizard.Controls.Add(this.wizardPageTest);
            this.wizard.Controls.Add(this.wizardPageDesign);
            this.wizard.Controls.Add(this.wizardPageRecord);
            this.wizard.Controls.Add(this.wizardPageDataSource);
            this.wizard.Controls.Add(this.wizardPageStartup);
            this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizard.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wizard.Location = new System.Drawing.Point(0, 0);
            this.wizard.Name = "wizard";
            this.wizard.Pages.AddRange(new WizardPage[] {
            this.wizardPageStartup,
            this.wizardPageDataSource,
            this.wizardPageRecord,
            this.wizardPageDesign,
            this.wizardPageTest});
            this.wizard.Size = new System.Drawing.Size(742, 476);
            this.wizard.TabIndex = 0;
            // 
            // wizardPageRecord
            // 
            this.wizardPageRecord.Controls.Add(this.labelRecording);
            this.wizardPageRecord.Controls.Add(this.labelHttpsNotSupported);
            this.wizardPageRecord.Controls.Add(this.textBoxNotAllowRegexFilter);
            this.wizardPageRecord.Controls.Add(this.labelNotAllowRegexFilter);
            this.wizardPageRecord.Controls.Add(this.listBoxRecord);
            this.wizardPageRecord.Controls.Add(this.buttonClear);
            this.wizardPageRecord.Controls.Add(this.buttonStop);
            this.wizardPageRecord.Controls.Add(this.buttonStart);
            this.wizardPageRecord.Controls.Add(this.textBoxAllowRegexFilter);
            this.wizardPageRecord.Controls.Add(this.labelRegexFilter);
            this.wizardPageRecord.Controls.Add(this.headerRecord);
            this.wizardPageRecord.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPageRecord.IsFinishPage = false;
            this.wizardPageRecord.Location = new System.Drawing.Point(0, 0);
            this.wizardPageRecord.Name = "wizardPageRecord";
            this.wizardPageRecord.Size = new System.Drawing.Size(742, 428);
            this.wizardPageRecord.TabIndex = 2;
            this.wizardPageRecord.CloseFromNext += new Gui.Wizard.PageEventHandler(this.wizardPageRecord_CloseFromNext);
            this.wizardPageRecord.ShowFromBack += new System.EventHandler(this.wizardPageRecord_Show);
            this.wizardPageRecord.ShowFromNext += new System.EventHandler(this.wizardPageRecord_Show);
            // 
            // labelRecording
            // 
            this.labelRecording.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRecording.AutoSize = true;
            this.labelRecording.BackColor = System.Drawing.SystemColors.Control;
            this.labelRecording.Image = global::HttpRider.Properties.Resources.Loading;
            this.labelRecording.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelRecording.Location = new System.Drawing.Point(647, 191);
            this.labelRecording.Name = "labelRecording";
            this.labelRecording.Size = new System.Drawing.Size(85, 13);
            this.labelRecording.TabIndex = 27;
            this.labelRecording.Text = "      Recording...";
            this.labelRecording.Visible = false;
            // 
            // labelHttpsNotSupported
            // 
            this.labelHttpsNotSupported.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelHttpsNotSupported.AutoSize = true;
            this.labelHttpsNotSupported.Location = new System.Drawing.Point(325, 404);
            this.labelHttpsNotSupported.Name = "labelHttpsNotSupported";
            this.labelHttpsNotSupported.Size = new System.Drawing.Size(405, 13);
            this.labelHttpsNotSupported.TabIndex = 26;
            this.labelHttpsNotSupported.Text = "Https is not supported in this version and for http only GET and POST are accepted" +
    "";
            // 
            // textBoxNotAllowRegexFilter
            // 
            this.textBoxNotAllowRegexFilter.Location = new System.Drawing.Point(15, 109);
            this.textBoxNotAllowRegexFilter.Multiline = true;
            this.textBoxNotAllowRegexFilter.Name = "textBoxNotAllowRegexFilter";
            this.textBoxNotAllowRegexFilter.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxNotAllowRegexFilter.Size = new System.Drawing.Size(350, 59);
            this.textBoxNotAllowRegexFilter.TabIndex = 2;
            // 
            // labelNotAllowRegexFilter
            // 
            this.labelNotAllowRegexFilter.AutoSize = true;
            this.labelNotAllowRegexFilter.Location = new System.Drawing.Point(12, 93);
            this.labelNotAllowRegexFilter.Name = "labelNotAllowRegexFilter";
            this.labelNotAllowRegexFilter.Size = new System.Drawing.Size(214, 13);
            this.labelNotAllowRegexFilter.TabIndex = 1;
            this.labelNotAllowRegexFilter.Text = "Regex expressions to exclude certain URLs";
            // 
            // listBoxRecord
            // 
            this.listBoxRecord.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxRecord.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxRecord.FormattingEnabled = true;
            this.listBoxRecord.HorizontalScrollbar = true;
            this.listBoxRecord.Location = new System.Drawing.Point(15, 215);
            this.listBoxRecord.Name = "listBoxRecord";
            this.listBoxRecord.Size = new System.Drawing.Size(715, 186);
            this.listBoxRecord.TabIndex = 14;
            this.listBoxRecord.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBoxRecord_DrawItem);
            // 
            // buttonClear
            // 
            this.buttonClear.Location = new System.Drawing.Point(237, 186);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(105, 23);
            this.buttonClear.TabIndex = 13;
            this.buttonClear.Text = "&Clear records";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new System.Drawing.Point(126, 186);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(105, 23);
            this.buttonStop.TabIndex = 12;
            this.buttonStop.Text = "S&top recording";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(15, 186);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(105, 23);
            this.buttonStart.TabIndex = 11;
            this.buttonStart.Text = "&Start recording";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // textBoxAllowRegexFilter
            // 
            this.textBoxAllowRegexFilter.Location = new System.Drawing.Point(379, 109);
            this.textBoxAllowRegexFilter.Multiline = true;
            this.textBoxAllowRegexFilter.Name = "textBoxAllowRegexFilter";
            this.textBoxAllowRegexFilter.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxAllowRegexFilter.Size = new System.Drawing.Size(350, 59);
            this.textBoxAllowRegexFilter.TabIndex = 4;
            // 
            // labelRegexFilter
            // 
            this.labelRegexFilter.AutoSize = true;
            this.labelRegexFilter.Location = new System.Drawing.Point(376, 93);
            this.labelRegexFilter.Name = "labelRegexFilter";
            this.labelRegexFilter.Size = new System.Drawing.Size(224, 13);
            this.labelRegexFilter.TabIndex = 3;
            this.labelRegexFilter.Text = "Regex expressions to allow only certain URLs";
            // 
            // headerRecord
            // 
            this.headerRecord.BackColor = System.Drawing.SystemColors.Control;
            this.headerRecord.CausesValidation = false;
            this.headerRecord.Description = "Description";
            this.headerRecord.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerRecord.Image = global::HttpRider.Properties.Resources.HorseLogo;
            this.headerRecord.Location = new System.Drawing.Point(0, 0);
            this.headerRecord.Name = "headerRecord";
            this.headerRecord.Size = new System.Drawing.Size(742, 74);
            this.headerRecord.TabIndex = 0;
            this.headerRecord.Title = "Record - 2/3";
            // 
            // wizardPageDataSource
            // 
            this.wizardPageDataSource.Controls.Add(this.labelTemplates);
            this.wizardPageDataSource.Controls.Add(this.linkLabelCsvDemo);
            this.wizardPageDataSource.Controls.Add(this.linkLabelSqlDemo);
            this.wizardPageDataSource.Controls.Add(this.linkLabelXlsDemo);
            this.wizardPageDataSource.Controls.Add(this.textBoxConnectionString);
            this.wizardPageDataSource.Controls.Add(this.labelConnectionString);
            this.wizardPageDataSource.Controls.Add(this.labelQuery);
            this.wizardPageDataSource.Controls.Add(this.textBoxQuery);
            this.wizardPageDataSource.Controls.Add(this.dataGridViewDataSource);
            this.wizardPageDataSource.Controls.Add(this.buttonGet);
            this.wizardPageDataSource.Controls.Add(this.headerDataSource);
            this.wizardPageDataSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPageDataSource.IsFinishPage = false;
            this.wizardPageDataSource.Location = new System.Drawing.Point(0, 0);
            this.wizardPageDataSource.Name = "wizardPageDataSource";
            this.wizardPageDataSource.Size = new System.Drawing.Size(742, 428);
            this.wizardPageDataSource.TabIndex = 1;
            this.wizardPageDataSource.CloseFromNext += new Gui.Wizard.PageEventHandler(this.wizardPageDataSource_CloseFromNext);
            this.wizardPageDataSource.ShowFromBack += new System.EventHandler(this.wizardPageDataSource_Show);
            this.wizardPageDataSource.ShowFromNext += new System.EventHandler(this.wizardPageDataSource_Show);
            // 
            // labelTemplates
            // 
            this.labelTemplates.AutoSize = true;
            this.labelTemplates.Location = new System.Drawing.Point(246, 201);
            this.labelTemplates.Name = "labelTemplates";
            this.labelTemplates.Size = new System.Drawing.Size(193, 13);
            this.labelTemplates.TabIndex = 12;
            this.labelTemplates.Text = "Connection string and query templates";
            // 
            // linkLabelCsvDemo
            // 
            this.linkLabelCsvDemo.AutoSize = true;
            this.linkLabelCsvDemo.Location = new System.Drawing.Point(518, 201);
            this.linkLabelCsvDemo.Name = "linkLabelCsvDemo";
            this.linkLabelCsvDemo.Size = new System.Drawing.Size(60, 13);
            this.linkLabelCsvDemo.TabIndex = 8;
            this.linkLabelCsvDemo.TabStop = true;
            this.linkLabelCsvDemo.Text = "Csv source";
            this.linkLabelCsvDemo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelCsvDemo_LinkClicked);
            // 
            // linkLabelSqlDemo
            // 
            this.linkLabelSqlDemo.AutoSize = true;
            this.linkLabelSqlDemo.Location = new System.Drawing.Point(584, 201);
            this.linkLabelSqlDemo.Name = "linkLabelSqlDemo";
            this.linkLabelSqlDemo.Size = new System.Drawing.Size(96, 13);
            this.linkLabelSqlDemo.TabIndex = 9;
            this.linkLabelSqlDemo.TabStop = true;
            this.linkLabelSqlDemo.Text = "SQL Server source";
            this.linkLabelSqlDemo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSqlDemo_LinkClicked);
            // 
            // linkLabelXlsDemo
            // 
            this.linkLabelXlsDemo.AutoSize = true;
            this.linkLabelXlsDemo.Location = new System.Drawing.Point(445, 201);
            this.linkLabelXlsDemo.Name = "linkLabelXlsDemo";
            this.linkLabelXlsDemo.Size = new System.Drawing.Size(67, 13);
            this.linkLabelXlsDemo.TabIndex = 7;
            this.linkLabelXlsDemo.TabStop = true;
            this.linkLabelXlsDemo.Text = "Excel source";
            this.linkLabelXlsDemo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelXlsDemo_LinkClicked);
            // 
            // textBoxConnectionString
            // 
            this.textBoxConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxConnectionString.Location = new System.Drawing.Point(12, 109);
            this.textBoxConnectionString.Multiline = true;
            this.textBoxConnectionString.Name = "textBoxConnectionString";
            this.textBoxConnectionString.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxConnectionString.Size = new System.Drawing.Size(718, 35);
            this.textBoxConnectionString.TabIndex = 2;
            this.textBoxConnectionString.TextChanged += new System.EventHandler(this.textBoxConnectionString_TextChanged);
            // 
            // labelConnectionString
            // 
            this.labelConnectionString.AutoSize = true;
            this.labelConnectionString.Location = new System.Drawing.Point(12, 93);
            this.labelConnectionString.Name = "labelConnectionString";
            this.labelConnectionString.Size = new System.Drawing.Size(94, 13);
            this.labelConnectionString.TabIndex = 1;
            this.labelConnectionString.Text = "Connection string ";
            // 
            // labelQuery
            // 
            this.labelQuery.AutoSize = true;
            this.labelQuery.Location = new System.Drawing.Point(12, 147);
            this.labelQuery.Name = "labelQuery";
            this.labelQuery.Size = new System.Drawing.Size(37, 13);
            this.labelQuery.TabIndex = 4;
            this.labelQuery.Text = "Query";
            // 
            // textBoxQuery
            // 
            this.textBoxQuery.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxQuery.Location = new System.Drawing.Point(12, 163);
            this.textBoxQuery.Multiline = true;
            this.textBoxQuery.Name = "textBoxQuery";
            this.textBoxQuery.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxQuery.Size = new System.Drawing.Size(718, 35);
            this.textBoxQuery.TabIndex = 5;
            this.textBoxQuery.TextChanged += new System.EventHandler(this.textBoxQuery_TextChanged);
            // 
            // dataGridViewDataSource
            // 
            this.dataGridViewDataSource.AllowUserToAddRows = false;
            this.dataGridViewDataSource.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewDataSource.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewDataSource.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewDataSource.Location = new System.Drawing.Point(12, 261);
            this.dataGridViewDataSource.Name = "dataGridViewDataSource";
            this.dataGridViewDataSource.ReadOnly = true;
            this.dataGridViewDataSource.Size = new System.Drawing.Size(718, 151);
            this.dataGridViewDataSource.TabIndex = 11;
            // 
            // buttonGet
            // 
            this.buttonGet.Enabled = false;
            this.buttonGet.Location = new System.Drawing.Point(12, 232);
            this.buttonGet.Name = "buttonGet";
            this.buttonGet.Size = new System.Drawing.Size(94, 23);
            this.buttonGet.TabIndex = 10;
            this.buttonGet.Text = "&Select data";
            this.buttonGet.UseVisualStyleBackColor = true;
            this.buttonGet.Click += new System.EventHandler(this.buttonGet_Click);
            // 
            // headerDataSource
            // 
            this.headerDataSource.BackColor = System.Drawing.SystemColors.Control;
            this.headerDataSource.CausesValidation = false;
            this.headerDataSource.Description = "Description";
            this.headerDataSource.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerDataSource.Image = global::HttpRider.Properties.Resources.HorseLogo;
            this.headerDataSource.Location = new System.Drawing.Point(0, 0);
            this.headerDataSource.Name = "headerDataSource";
            this.headerDataSource.Size = new System.Drawing.Size(742, 74);
            this.headerDataSource.TabIndex = 0;
            this.headerDataSource.Title = "Data source - 1/3";
            // 
            // wizardPageStartup
            // 
            this.wizardPageStartup.BackColor = System.Drawing.SystemColors.Control;
            this.wizardPageStartup.Controls.Add(this.linkLabelWizard);
            this.wizardPageStartup.Controls.Add(this.linkLabelXPBar);
            this.wizardPageStartup.Controls.Add(this.linkLabelAgility);
            this.wizardPageStartup.Controls.Add(this.linkLabelFiddler);
            this.wizardPageStartup.Controls.Add(this.labelAcknowledgements);
            this.wizardPageStartup.Controls.Add(this.panelLoadScenarioContainer);
            this.wizardPageStartup.Controls.Add(this.radioButtonCreateScenario);
            this.wizardPageStartup.Controls.Add(this.radioButtonLoadScenario);
            this.wizardPageStartup.Controls.Add(this.labelScenarioLoadResult);
            this.wizardPageStartup.Controls.Add(this.headerStartup);
            this.wizardPageStartup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPageStartup.IsFinishPage = false;
            this.wizardPageStartup.Location = new System.Drawing.Point(0, 0);
            this.wizardPageStartup.Name = "wizardPageStartup";
            this.wizardPageStartup.Size = new System.Drawing.Size(742, 428);
            this.wizardPageStartup.TabIndex = 5;
            this.wizardPageStartup.CloseFromNext += new Gui.Wizard.PageEventHandler(this.wizardPageStartup_CloseFromNext);
            // 
            // linkLabelWizard
            // 
            this.linkLabelWizard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabelWizard.AutoSize = true;
            this.linkLabelWizard.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelWizard.Location = new System.Drawing.Point(276, 416);
            this.linkLabelWizard.Name = "linkLabelWizard";
            this.linkLabelWizard.Size = new System.Drawing.Size(83, 11);
            this.linkLabelWizard.TabIndex = 11;
            this.linkLabelWizard.TabStop = true;
            this.linkLabelWizard.Text = "CodeProjectWizard";
            this.linkLabelWizard.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelWizard_LinkClicked);
            // 
            // linkLabelXPBar
            // 
            this.linkLabelXPBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabelXPBar.AutoSize = true;
            this.linkLabelXPBar.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelXPBar.Location = new System.Drawing.Point(212, 416);
            this.linkLabelXPBar.Name = "linkLabelXPBar";
            this.linkLabelXPBar.Size = new System.Drawing.Size(63, 11);
            this.linkLabelXPBar.TabIndex = 10;
            this.linkLabelXPBar.TabStop = true;
            this.linkLabelXPBar.Text = "XPExplorerBar";
            this.linkLabelXPBar.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelXPBar_LinkClicked);
            // 
            // linkLabelAgility
            // 
            this.linkLabelAgility.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabelAgility.AutoSize = true;
            this.linkLabelAgility.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelAgility.Location = new System.Drawing.Point(134, 416);
            this.linkLabelAgility.Name = "linkLabelAgility";
            this.linkLabelAgility.Size = new System.Drawing.Size(72, 11);
            this.linkLabelAgility.TabIndex = 9;
            this.linkLabelAgility.TabStop = true;
            this.linkLabelAgility.Text = "HtmlAgilityPack";
            this.linkLabelAgility.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAgility_LinkClicked);
            // 
            // linkLabelFiddler
            // 
            this.linkLabelFiddler.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkLabelFiddler.AutoSize = true;
            this.linkLabelFiddler.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabelFiddler.Location = new System.Drawing.Point(95, 416);
            this.linkLabelFiddler.Name = "linkLabelFiddler";
            this.linkLabelFiddler.Size = new System.Drawing.Size(33, 11);
            this.linkLabelFiddler.TabIndex = 8;
            this.linkLabelFiddler.TabStop = true;
            this.linkLabelFiddler.Text = "Fiddler";
            this.linkLabelFiddler.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelFiddler_LinkClicked);
            // 
            // labelAcknowledgements
            // 
            this.labelAcknowledgements.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelAcknowledgements.AutoSize = true;
            this.labelAcknowledgements.Font = new System.Drawing.Font("Tahoma", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAcknowledgements.Location = new System.Drawing.Point(3, 416);
            this.labelAcknowledgements.Name = "labelAcknowledgements";
            this.labelAcknowledgements.Size = new System.Drawing.Size(86, 11);
            this.labelAcknowledgements.TabIndex = 7;
            this.labelAcknowledgements.Text = "Acknowledgements";
            // 
            // panelLoadScenarioContainer
            // 
            this.panelLoadScenarioContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelLoadScenarioContainer.Controls.Add(this.checkBoxSkipToDesign);
            this.panelLoadScenarioContainer.Controls.Add(this.textBoxScenarioFilePath);
            this.panelLoadScenarioContainer.Controls.Add(this.buttonLoadScenario);
            this.panelLoadScenarioContainer.Enabled = false;
            this.panelLoadScenarioContainer.Location = new System.Drawing.Point(0, 129);
            this.panelLoadScenarioContainer.Name = "panelLoadScenarioContainer";
            this.panelLoadScenarioContainer.Size = new System.Drawing.Size(742, 55);
            this.panelLoadScenarioContainer.TabIndex = 3;
            // 
            // checkBoxSkipToDesign
            // 
            this.checkBoxSkipToDesign.AutoSize = true;
            this.checkBoxSkipToDesign.Checked = true;
            this.checkBoxSkipToDesign.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSkipToDesign.Location = new System.Drawing.Point(13, 30);
            this.checkBoxSkipToDesign.Name = "checkBoxSkipToDesign";
            this.checkBoxSkipToDesign.Size = new System.Drawing.Size(160, 17);
            this.checkBoxSkipToDesign.TabIndex = 6;
            this.checkBoxSkipToDesign.Text = "Skip to Design scenario step";
            this.checkBoxSkipToDesign.UseVisualStyleBackColor = true;
            // 
            // textBoxScenarioFilePath
            // 
            this.textBoxScenarioFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxScenarioFilePath.Location = new System.Drawing.Point(12, 3);
            this.textBoxScenarioFilePath.Name = "textBoxScenarioFilePath";
            this.textBoxScenarioFilePath.ReadOnly = true;
            this.textBoxScenarioFilePath.Size = new System.Drawing.Size(400, 21);
            this.textBoxScenarioFilePath.TabIndex = 4;
            // 
            // buttonLoadScenario
            // 
            this.buttonLoadScenario.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLoadScenario.Location = new System.Drawing.Point(418, 1);
            this.buttonLoadScenario.Name = "buttonLoadScenario";
            this.buttonLoadScenario.Size = new System.Drawing.Size(31, 23);
            this.buttonLoadScenario.TabIndex = 5;
            this.buttonLoadScenario.Text = "...";
            this.buttonLoadScenario.UseVisualStyleBackColor = true;
            this.buttonLoadScenario.Click += new System.EventHandler(this.buttonLoadScenario_Click);
            // 
            // radioButtonCreateScenario
            // 
            this.radioButtonCreateScenario.AutoSize = true;
            this.radioButtonCreateScenario.Checked = true;
            this.radioButtonCreateScenario.Location = new System.Drawing.Point(12, 83);
            this.radioButtonCreateScenario.Name = "radioButtonCreateScenario";
            this.radioButtonCreateScenario.Size = new System.Drawing.Size(124, 17);
            this.radioButtonCreateScenario.TabIndex = 1;
            this.radioButtonCreateScenario.TabStop = true;
            this.radioButtonCreateScenario.Text = "Create new scenario";
            this.radioButtonCreateScenario.UseVisualStyleBackColor = true;
            this.radioButtonCreateScenario.CheckedChanged += new System.EventHandler(this.radioButtonCreateScenario_CheckedChanged);
            // 
            // radioButtonLoadScenario
            // 
            this.radioButtonLoadScenario.AutoSize = true;
            this.radioButtonLoadScenario.Location = new System.Drawing.Point(12, 106);
            this.radioButtonLoadScenario.Name = "radioButtonLoadScenario";
            this.radioButtonLoadScenario.Size = new System.Drawing.Size(131, 17);
            this.radioButtonLoadScenario.TabIndex = 2;
            this.radioButtonLoadScenario.Text = "Load existing scenario";
            this.radioButtonLoadScenario.UseVisualStyleBackColor = true;
            this.radioButtonLoadScenario.CheckedChanged += new System.EventHandler(this.radioButtonLoadScenario_CheckedChanged);
            // 
            // labelScenarioLoadResult
            // 
            this.labelScenarioLoadResult.AutoSize = true;
            this.labelScenarioLoadResult.Location = new System.Drawing.Point(10, 121);
            this.labelScenarioLoadResult.Name = "labelScenarioLoadResult";
            this.labelScenarioLoadResult.Size = new System.Drawing.Size(0, 13);
            this.labelScenarioLoadResult.TabIndex = 5;
            // 
            // headerStartup
            // 
            this.headerStartup.BackColor = System.Drawing.SystemColors.Control;
            this.headerStartup.CausesValidation = false;
            this.headerStartup.Description = "Description";
            this.headerStartup.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerStartup.Image = global::HttpRider.Properties.Resources.HorseLogo;
            this.headerStartup.Location = new System.Drawing.Point(0, 0);
            this.headerStartup.Name = "headerStartup";
            this.headerStartup.Size = new System.Drawing.Size(742, 74);
            this.headerStartup.TabIndex = 0;
            this.headerStartup.Title = "Startup";
            // 
            // wizardPageTest
            // 
            this.wizardPageTest.Controls.Add(this.labelRunning);
            this.wizardPageTest.Controls.Add(this.buttonStopTest);
            this.wizardPageTest.Controls.Add(this.dataGridViewResults);
            this.wizardPageTest.Controls.Add(this.panelTestControl);
            this.wizardPageTest.Controls.Add(this.headerTest);
            this.wizardPageTest.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPageTest.IsFinishPage = false;
            this.wizardPageTest.Location = new System.Drawing.Point(0, 0);
            this.wizardPageTest.Name = "wizardPageTest";
            this.wizardPageTest.Size = new System.Drawing.Size(742, 428);
            this.wizardPageTest.TabIndex = 4;
            this.wizardPageTest.CloseFromBack += new Gui.Wizard.PageEventHandler(this.wizardPageTest_CloseFromBack);
            this.wizardPageTest.CloseFromNext += new Gui.Wizard.PageEventHandler(this.wizardPageTest_CloseFromNext);
            this.wizardPageTest.ShowFromBack += new System.EventHandler(this.wizardPageTest_Show);
            this.wizardPageTest.ShowFromNext += new System.EventHandler(this.wizardPageTest_Show);
            // 
            // buttonStopTest
            // 
            this.buttonStopTest.Enabled = false;
            this.buttonStopTest.Location = new System.Drawing.Point(125, 188);
            this.buttonStopTest.Name = "buttonStopTest";
            this.buttonStopTest.Size = new System.Drawing.Size(105, 23);
            this.buttonStopTest.TabIndex = 11;
            this.buttonStopTest.Text = "S&top test";
            this.buttonStopTest.UseVisualStyleBackColor = true;
            this.buttonStopTest.Click += new System.EventHandler(this.buttonStopTest_Click);
            // 
            // dataGridViewResults
            // 
            this.dataGridViewResults.AllowUserToAddRows = false;
            this.dataGridViewResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewResults.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewResults.Location = new System.Drawing.Point(15, 214);
            this.dataGridViewResults.Name = "dataGridViewResults";
            this.dataGridViewResults.ReadOnly = true;
            this.dataGridViewResults.Size = new System.Drawing.Size(715, 202);
            this.dataGridViewResults.TabIndex = 11;
            this.dataGridViewResults.DataSourceChanged += new System.EventHandler(this.dataGridViewResults_DataSourceChanged);
            // 
            // panelTestControl
            // 
            this.panelTestControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTestControl.Controls.Add(this.labelRequestTimeout);
            this.panelTestControl.Controls.Add(this.numericUpDownRequestTimeout);
            this.panelTestControl.Controls.Add(this.labelRequestSleep);
            this.panelTestControl.Controls.Add(this.numericUpDownRequestSleep);
            this.panelTestControl.Controls.Add(this.labelConcurrentThreads);
            this.panelTestControl.Controls.Add(this.buttonRunTest);
            this.panelTestControl.Controls.Add(this.numericUpDownConcurrentThreads);
            this.panelTestControl.Controls.Add(this.labelElapseTime);
            this.panelTestControl.Controls.Add(this.numericUpDownElapseTime);
            this.panelTestControl.Location = new System.Drawing.Point(0, 73);
            this.panelTestControl.Name = "panelTestControl";
            this.panelTestControl.Size = new System.Drawing.Size(742, 145);
            this.panelTestControl.TabIndex = 1;
            // 
            // labelRequestTimeout
            // 
            this.labelRequestTimeout.AutoSize = true;
            this.labelRequestTimeout.Location = new System.Drawing.Point(365, 53);
            this.labelRequestTimeout.Name = "labelRequestTimeout";
            this.labelRequestTimeout.Size = new System.Drawing.Size(136, 13);
            this.labelRequestTimeout.TabIndex = 8;
            this.labelRequestTimeout.Text = "Request timeout (seconds)";
            // 
            // numericUpDownRequestTimeout
            // 
            this.numericUpDownRequestTimeout.Location = new System.Drawing.Point(560, 51);
            this.numericUpDownRequestTimeout.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownRequestTimeout.Name = "numericUpDownRequestTimeout";
            this.numericUpDownRequestTimeout.Size = new System.Drawing.Size(120, 21);
            this.numericUpDownRequestTimeout.TabIndex = 9;
            this.numericUpDownRequestTimeout.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // labelRequestSleep
            // 
            this.labelRequestSleep.AutoSize = true;
            this.labelRequestSleep.Location = new System.Drawing.Point(365, 26);
            this.labelRequestSleep.Name = "labelRequestSleep";
            this.labelRequestSleep.Size = new System.Drawing.Size(189, 13);
            this.labelRequestSleep.TabIndex = 6;
            this.labelRequestSleep.Text = "Sleep between requests (milliseconds)";
            // 
            // numericUpDownRequestSleep
            // 
            this.numericUpDownRequestSleep.Location = new System.Drawing.Point(560, 24);
            this.numericUpDownRequestSleep.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.numericUpDownRequestSleep.Name = "numericUpDownRequestSleep";
            this.numericUpDownRequestSleep.Size = new System.Drawing.Size(120, 21);
            this.numericUpDownRequestSleep.TabIndex = 7;
            this.numericUpDownRequestSleep.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // labelConcurrentThreads
            // 
            this.labelConcurrentThreads.AutoSize = true;
            this.labelConcurrentThreads.Location = new System.Drawing.Point(12, 26);
            this.labelConcurrentThreads.Name = "labelConcurrentThreads";
            this.labelConcurrentThreads.Size = new System.Drawing.Size(145, 13);
            this.labelConcurrentThreads.TabIndex = 2;
            this.labelConcurrentThreads.Text = "Concurrent threads/sessions";
            // 
            // buttonRunTest
            // 
            this.buttonRunTest.Location = new System.Drawing.Point(15, 115);
            this.buttonRunTest.Name = "buttonRunTest";
            this.buttonRunTest.Size = new System.Drawing.Size(105, 23);
            this.buttonRunTest.TabIndex = 10;
            this.buttonRunTest.Text = "&Start test";
            this.buttonRunTest.UseVisualStyleBackColor = true;
            this.buttonRunTest.Click += new System.EventHandler(this.buttonRunTest_Click);
            // 
            // numericUpDownConcurrentThreads
            // 
            this.numericUpDownConcurrentThreads.Location = new System.Drawing.Point(223, 24);
            this.numericUpDownConcurrentThreads.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDownConcurrentThreads.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownConcurrentThreads.Name = "numericUpDownConcurrentThreads";
            this.numericUpDownConcurrentThreads.Size = new System.Drawing.Size(120, 21);
            this.numericUpDownConcurrentThreads.TabIndex = 3;
            this.numericUpDownConcurrentThreads.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // labelElapseTime
            // 
            this.labelElapseTime.AutoSize = true;
            this.labelElapseTime.Location = new System.Drawing.Point(12, 53);
            this.labelElapseTime.Name = "labelElapseTime";
            this.labelElapseTime.Size = new System.Drawing.Size(205, 13);
            this.labelElapseTime.TabIndex = 4;
            this.labelElapseTime.Text = "Elapse time, 0 to run only once (seconds)";
            // 
            // numericUpDownElapseTime
            // 
            this.numericUpDownElapseTime.Location = new System.Drawing.Point(223, 51);
            this.numericUpDownElapseTime.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.numericUpDownElapseTime.Name = "numericUpDownElapseTime";
            this.numericUpDownElapseTime.Size = new System.Drawing.Size(120, 21);
            this.numericUpDownElapseTime.TabIndex = 5;
            this.numericUpDownElapseTime.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // headerTest
            // 
            this.headerTest.BackColor = System.Drawing.SystemColors.Control;
            this.headerTest.CausesValidation = false;
            this.headerTest.Description = "Description";
            this.headerTest.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerTest.Image = global::HttpRider.Properties.Resources.HorseLogo;
            this.headerTest.Location = new System.Drawing.Point(0, 0);
            this.headerTest.Name = "headerTest";
            this.headerTest.Size = new System.Drawing.Size(742, 74);
            this.headerTest.TabIndex = 0;
            this.headerTest.Title = "Stress tests";
            // 
            // wizardPageDesign
            // 
            this.wizardPageDesign.Controls.Add(this.buttonSave);
            this.wizardPageDesign.Controls.Add(this.taskPaneDesign);
            this.wizardPageDesign.Controls.Add(this.headerDesign);
            this.wizardPageDesign.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizardPageDesign.IsFinishPage = false;
            this.wizardPageDesign.Location = new System.Drawing.Point(0, 0);
            this.wizardPageDesign.Name = "wizardPageDesign";
            this.wizardPageDesign.Size = new System.Drawing.Size(742, 428);
            this.wizardPageDesign.TabIndex = 3;
            this.wizardPageDesign.CloseFromNext += new Gui.Wizard.PageEventHandler(this.wizardPageDesign_CloseFromNext);
            this.wizardPageDesign.ShowFromBack += new System.EventHandler(this.wizardPageDesign_Show);
            this.wizardPageDesign.ShowFromNext += new System.EventHandler(this.wizardPageDesign_Show);
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Location = new System.Drawing.Point(588, 398);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(142, 23);
            this.buttonSave.TabIndex = 2;
            this.buttonSave.Text = "&Save scenario to disk";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // taskPaneDesign
            // 
            this.taskPaneDesign.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.taskPaneDesign.AutoScroll = true;
            this.taskPaneDesign.AutoScrollMargin = new System.Drawing.Size(12, 12);
            this.taskPaneDesign.CustomSettings.Padding = new XPExplorerBar.Padding(2, 2, 2, 2);
            this.taskPaneDesign.Location = new System.Drawing.Point(12, 93);
            this.taskPaneDesign.Name = "taskPaneDesign";
            this.taskPaneDesign.Size = new System.Drawing.Size(718, 299);
            this.taskPaneDesign.TabIndex = 1;
            this.taskPaneDesign.Text = "taskPaneDesign";
            // 
            // headerDesign
            // 
            this.headerDesign.BackColor = System.Drawing.SystemColors.Control;
            this.headerDesign.CausesValidation = false;
            this.headerDesign.Description = "Description";
            this.headerDesign.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerDesign.Image = global::HttpRider.Properties.Resources.HorseLogo;
            this.headerDesign.Location = new System.Drawing.Point(0, 0);
            this.headerDesign.Name = "headerDesign";
            this.headerDesign.Size = new System.Drawing.Size(742, 74);
            this.headerDesign.TabIndex = 0;
            this.headerDesign.Title = "Design - 3/3";
            // 
            // openFileDialogScenario
            // 
            this.openFileDialogScenario.FileName = "openFileDialog1";
            this.openFileDialogScenario.Filter = "Http scenario (.rider)|*.rider";
            // 
            // saveFileDialogScenario
            // 
            this.saveFileDialogScenario.Filter = "Http scenario (.rider)|*.rider";
            // 
            // timerTest
            // 
            this.timerTest.Tick += new System.EventHandler(this.timerTest_Tick);
            // 
            // labelRunning
            // 
            this.labelRunning.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelRunning.AutoSize = true;
            this.labelRunning.BackColor = System.Drawing.SystemColors.Control;
            this.labelRunning.Image = global::HttpRider.Properties.Resources.Loading;
            this.labelRunning.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelRunning.Location = new System.Drawing.Point(655, 194);
            this.labelRunning.Name = "labelRunning";
            this.labelRunning.Size = new System.Drawing.Size(76, 13);
            this.labelRunning.TabIndex = 28;
            this.labelRunning.Text = "      Running...";
            this.labelRunning.Visible = false;
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(742, 476);
            this.Controls.Add(this.wizard);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Http Rider";
            this.Load += new System.EventHandler(this.Main_Load);
            this.wizard.ResumeLayout(false);
            this.wizardPageRecord.ResumeLayout(false);
            this.wizardPageRecord.PerformLayout();
            this.wizardPageDataSource.ResumeLayout(false);
            this.wizardPageDataSource.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewDataSource)).EndInit();
            this.wizardPageStartup.ResumeLayout(false);
            this.wizardPageStartup.PerformLayout();
            this.panelLoadScenarioContainer.ResumeLayout(false);
            this.panelLoadScenarioContainer.PerformLayout();
            this.wizardPageTest.ResumeLayout(false);
            this.wizardPageTest.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewResults)).EndInit();
            this.panelTestControl.ResumeLayout(false);
            this.panelTestControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRequestTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRequestSleep)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownConcurrentThreads)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownElapseTime)).EndInit();
            this.wizardPageDesign.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.taskPaneDesign)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #region Private Members

        /// <summary>
        /// Runs the designer setup, then replaces the icon read from the form resources with the
        /// one held in the project resources.
        /// </summary>
        public Main()
        {
            InitializeComponent();

            // assign "ico" file to the form
            this.Icon = Properties.Resources.HorseIcon;
        }

        // load default settings into controls
        private void Main_Load(object sender, EventArgs e)
        {
            // Any setting may be missing; assigning null to a TextBox's Text shows it as empty.
            this.textBoxConnectionString.Text = ConfigurationManager.AppSettings["DefaultConnectionString"];
            this.textBoxQuery.Text = ConfigurationManager.AppSettings["DefaultQuery"] ?? string.Empty;
            this.textBoxNotAllowRegexFilter.Text = ConfigurationManager.AppSettings["DontAllowRegex"];
            this.textBoxAllowRegexFilter.Text = ConfigurationManager.AppSettings["AllowOnlyRegex"];
            int tIntValue;
            // A missing or non-numeric setting keeps the designer default (5 threads, 100 s
            // elapse, 100 ms sleep, 100 s timeout); a number outside a control's Minimum/Maximum,
            // such as 0 threads, makes the Value assignment throw.
            this.numericUpDownConcurrentThreads.Value = int.TryParse(ConfigurationManager.AppSettings["DefaultConcurrentThreads"], out tIntValue) ? tIntValue : this.numericUpDownConcurrentThreads.Value;
            this.numericUpDownElapseTime.Value = int.TryParse(ConfigurationManager.AppSettings["DefaultElapseTime"], out tIntValue) ? tIntValue : this.numericUpDownElapseTime.Value;
            this.numericUpDownRequestSleep.Value = int.TryParse(ConfigurationManager.AppSettings["DefaultRequestSleep"], out tIntValue) ? tIntValue : this.numericUpDownRequestSleep.Value;
            this.numericUpDownRequestTimeout.Value = int.TryParse(ConfigurationManager.AppSettings["DefaultRequestTimeout"], out tIntValue) ? tIntValue : this.numericUpDownRequestTimeout.Value;

            // set wizard header descriptions
            this.headerStartup.Description = "\r\nHttp Rider is a http stress tool which measures the performance of a web site. \r\nThe wizard will guide you into few configuration steps, checkout the description of each one.";

            this.headerDataSource.Description = "\r\nThis step is optional.\r\nThe data source queried here can later be bound to your navigation scenario in order to mimic syncronious user requests.";

            this.headerRecord.Description = "\r\nSelect Start, begin to navigate with your preferred browser and stop when the scenario should be complete.\r\nHttp Rider uses Fiddler proxy to record http flow so if you see nothing in the record list please check out their support.";

            this.headerDesign.Description = "\r\nDesign your scenario by deleting unwanted requests or by changing the query string/post data values.\r\nUse [Inherit] parameter value to get the value from the previous request or [DataSource.] to get the parameter value from data source.";

            this.headerTest.Description = "\r\nUse this step to perform the stress tests over the scenario you already designed.";
        }

        #region Link labels

        /// <summary>
        /// These four handlers open the acknowledged projects' pages through the shell, which hands
        /// an http address to the default browser.
        /// </summary>
        private void linkLabelFiddler_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://fiddler2.com/fiddler2/");
        }

        private void linkLabelAgility_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://htmlagilitypack.codeplex.com/");
        }

        private void linkLabelXPBar_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.codeproject.com/Articles/7247/Themed-Windows-XP-style-Explorer-Bar");
        }

        private void linkLabelWizard_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.codeproject.com/Articles/8197/Designer-centric-Wizard-control");
        }

        #endregion

        #region Startup

        /// <summary>
        /// Choosing a new scenario clears any picked file and re-enables Next, since there is
        /// nothing to validate.
        /// </summary>
        private void radioButtonCreateScenario_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonCreateScenario.Checked)
            {
                this.textBoxScenarioFilePath.Text = null;
                this.panelLoadScenarioContainer.Enabled = false;
                this.wizard.NextEnabled = true;
            }
        }

        /// <summary>
        /// Loading needs a validated file first, so Next stays off until buttonLoadScenario_Click
        /// succeeds.
        /// </summary>
        private void radioButtonLoadScenario_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonLoadScenario.Checked)
            {
                this.panelLoadScenarioContainer.Enabled = true;
                this.wizard.NextEnabled = false;
            }
        }

        /// <summary>
        /// Deserializes the chosen file only to prove it reads as a scenario; the object is
        /// discarded and read again in wizardPageStartup_CloseFromNext. Any exception from opening
        /// or deserializing leaves the path box and Next unchanged and shows an error.
        /// </summary>
        private void buttonLoadScenario_Click(object sender, EventArgs e)
        {
            if (this.openFileDialogScenario.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // only check that the file can be read as a scenario
                    using (FileStream binaryFile = new FileStream(this.openFileDialogScenario.FileName, FileMode.Open, FileAccess.Read))
                    {
                        BinaryFormatter binaryFormatter = new BinaryFormatter();
                        // Both deserializations in this class set ScenarioBinder, so this check
                        // reads the file the same way as the real load.
                        binaryFormatter.Binder = new ScenarioBinder();
                        binaryFormatter.Deserialize(binaryFile);
                    }
                    this.textBoxScenarioFilePath.Text = this.openFileDialogScenario.FileName;
                    this.wizard.NextEnabled = true;
                }
                catch (Exception)
                {
                    MessageBox.Show("Invalid .rider file", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Commits the startup choice. For a loaded file, httpScenario gets the deserialized object
        /// and the working copies are taken from a Clone of it rather than from httpScenario
        /// itself. Setting e.Page sends the wizard straight to the design page, bypassing the data
        /// source and record pages and their CloseFromNext commits. Choosing a new scenario
        /// replaces httpScenario with an empty one but leaves earlier working copies in place.
        /// </summary>
        private void wizardPageStartup_CloseFromNext(object sender, PageEventArgs e)
        {
            if (this.radioButtonLoadScenario.Checked)
            {
                // load scenario into gridview dialog and save a local copy
                // of the scenario only in case we return back and choose a different scenario
                using (FileStream binaryFile = new FileStream(this.textBoxScenarioFilePath.Text, FileMode.Open, FileAccess.Read))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Binder = new ScenarioBinder();
                    this.httpScenario = (HttpScenario)binaryFormatter.Deserialize(binaryFile);
                }

                var tempHttpScenario = (HttpScenario)this.httpScenario.Clone();
                this.tempHttpRecords = tempHttpScenario.HttpRecords;
                this.tempDataSource = tempHttpScenario.DataSource;

                // skip to some place?
                if (this.checkBoxSkipToDesign.Checked)
                {
                    // Example: a loaded file with 12 records and the box checked opens the design
                    // page, which draws all 12 directly from httpScenario.
                    e.Page = this.wizardPageDesign;
                }
            }
            else 
            {
                this.httpScenario = new HttpScenario();
            }
        }

        #endregion

        #region Data source

        /// <summary>
        /// Rebinds the grid from the working table each time the page appears, first clearing the
        /// old binding, and relabels the wizard's Next button (found by its control name btnNext)
        /// as Skip when there is no data, since this step is optional.
        /// </summary>
        private void wizardPageDataSource_Show(object sender, EventArgs e)
        {
            this.dataGridViewDataSource.DataSource = null;
            if (this.tempDataSource != null)
            {
                // A BindingSource with a null member binds the table's default view.
                this.dataGridViewDataSource.DataSource = new BindingSource(this.tempDataSource, null);

                (this.wizard.Controls.Find("btnNext", true)[0] as Button).Text = "&Next >";
            }
            else
            {
                (this.wizard.Controls.Find("btnNext", true)[0] as Button).Text = "S&kip >";
            }
        }

        /// <summary>
        /// Get is allowed only when both the connection string and the query hold non-blank text;
        /// the two TextChanged handlers share this rule so either box can flip it.
        /// </summary>
        private void textBoxConnectionString_TextChanged(object sender, EventArgs e)
        {
            this.buttonGet.Enabled = !string.IsNullOrWhiteSpace(this.textBoxConnectionString.Text) && !string.IsNullOrWhiteSpace(this.textBoxQuery.Text);
        }

        private void textBoxQuery_TextChanged(object sender, EventArgs e)
        {
            this.buttonGet.Enabled = !string.IsNullOrWhiteSpace(this.textBoxConnectionString.Text) && !string.IsNullOrWhiteSpace(this.textBoxQuery.Text);
        }

        private void linkLabelXlsDemo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.textBoxConnectionString.Text = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/*File path*/;Extended Properties=\"Excel 8.0;HDR=No\"";
            this.textBoxQuery.Text = "SELECT * FROM [/*Sheet name*/$]";
        }

        private void linkLabelCsvDemo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.textBoxConnectionString.Text = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=/*Directory path*/;Extended Properties=\"text;HDR=No;FMT=Delimited\"";
            this.textBoxQuery.Text = "SELECT * FROM [/*File name*/]";
        }

        private void linkLabelSqlDemo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.textBoxConnectionString.Text = "Provider=SQLOLEDB;Data Source=/*Server name*/;Initial Catalog=/*Database name*/;User id=/*User name*/;Password=/*Password*/;";
            this.textBoxQuery.Text = "SELECT * FROM [/*Table name*/]";
        }

        /// <summary>
        /// Runs the query through OLE DB and binds the returned reader to the grid while the
        /// connection is still open inside the using blocks. Any failure, from the connection
        /// string, the provider or the SQL, is shown with its message.
        /// </summary>
        private void buttonGet_Click(object sender, EventArgs e)
        {
            try
            {
                using (OleDbConnection dbConn = new OleDbConnection(this.textBoxConnectionString.Text))
                using (OleDbCommand dbCmd = dbConn.CreateCommand())
                {
                    dbCmd.CommandText = this.textBoxQuery.Text;

                    dbConn.Open();

                    this.dataGridViewDataSource.DataSource = new BindingSource { DataSource = dbCmd.ExecuteReader() };

                    // Zero rows keeps the Skip label, matching wizardPageDataSource_Show.
                    if (this.dataGridViewDataSource.Rows.Count > 0)
                    {
                        (this.wizard.Controls.Find("btnNext", true)[0] as Button).Text = "&Next >";
                    }
                    else
                    {
                        (this.wizard.Controls.Find("btnNext", true)[0] as Button).Text = "S&kip >";
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Join(Environment.NewLine, new string[] { "The query execution failed", ex.Message }), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies the grid into a fresh DataTable whose columns take the grid column names and, by
        /// DataColumn's default, the string type; for an empty grid the previous working table is
        /// kept. The scenario then gets a Copy, so later changes to the working table do not reach
        /// it. Example: a grid of 2 columns and 3 rows yields a 2-column, 3-row table.
        /// </summary>
        private void wizardPageDataSource_CloseFromNext(object sender, PageEventArgs e)
        {
            // save data source
            if (this.dataGridViewDataSource.Columns.Count > 0 && this.dataGridViewDataSource.Rows.Count > 0)
            {
                this.tempDataSource = new DataTable();
                this.tempDataSource.Columns.AddRange(this.dataGridViewDataSource.Columns.OfType<DataGridViewColumn>().Select(c => new DataColumn(c.Name)).ToArray());
                foreach (DataGridViewRow row in this.dataGridViewDataSource.Rows)
                {
                    // AllowUserToAddRows is false, so no new-row placeholder is expected; the
                    // check keeps one out of the table should it appear.
                    if (!row.IsNewRow)
                    {
                        this.tempDataSource.Rows.Add(row.Cells.OfType<DataGridViewCell>().Select(c => c.Value).ToArray());
                    }
                }
            }

            this.httpScenario.DataSource = this.tempDataSource != null ? this.tempDataSource.Copy() : null;
        }

        #endregion

        #region Recording

        /// <summary>
        /// Redraws the list from the working records, so records captured earlier survive Back
        /// navigation; with none, Next stays blocked until recording adds some.
        /// </summary>
        private void wizardPageRecord_Show(object sender, EventArgs e)
        {
            this.listBoxRecord.Items.Clear();

            if (this.tempHttpRecords == null || this.tempHttpRecords.Count == 0)
            {
                this.wizard.NextEnabled = false;
                return;
            }

            foreach (HttpRecord record in this.tempHttpRecords)
            {
                // Entry text is the method, an optional status with its HttpStatusCode name, then
                // the URL, e.g. "GET(200 OK) : " followed by the address. A status of 0 omits the
                // parenthesis, and a code with no enum name shows only the number.
                this.listBoxRecord.Items.Add(string.Format("{0}{1} : {2}", record.Method,
                    record.ResponseStatus > 0 ? string.Format("({0} {1})", record.ResponseStatus, Enum.GetName(typeof(HttpStatusCode), record.ResponseStatus)) : null,
                    record.Uri.AbsoluteUri));
            }

            this.wizard.NextEnabled = true;
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // validate filters
            try
            {
                // ToList forces the lazy Select so every pattern is compiled inside the try;
                // patterns are one per line, with blank lines dropped. The compiled list is
                // discarded because the proxy callback rebuilds it per session.
                this.textBoxAllowRegexFilter.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(s => new Regex(s)).ToList();
            }
            catch (Exception)
            {
                MessageBox.Show("At least one allow regex filter is invalid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                this.textBoxNotAllowRegexFilter.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(s => new Regex(s)).ToList();
            }
            catch (Exception)
            {
                MessageBox.Show("At least one don't allow regex filter is invalid", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Records are appended to any existing list, so a second recording continues the first
            // until Clear is pressed.
            if (this.tempHttpRecords == null)
            {
                this.tempHttpRecords = new List<HttpRecord>();
            }

            // start recording
            FiddlerApplication.BeforeResponse += new SessionStateHandler(Fiddler_BeforeResponse);
            int port;
            // The port comes from the ProxyPort setting, or 8877 when it is missing or
            // non-numeric; the handler is attached before startup so it is in place for the first
            // session.
            FiddlerApplication.Startup(int.TryParse(ConfigurationManager.AppSettings["ProxyPort"], out port) ? port : 8877, true, true);

            // Filters are frozen while recording because each captured session reads them again;
            // Back and Next are off so the page cannot be left with the proxy running.
            this.textBoxAllowRegexFilter.Enabled = false;
            this.textBoxNotAllowRegexFilter.Enabled = false;
            this.buttonStart.Enabled = false;
            this.buttonStop.Enabled = true;
            this.labelRecording.Visible = true;
            this.wizard.BackEnabled = false;
            this.wizard.NextEnabled = false;
        }

        /// <summary>
        /// Called by the proxy for each response. The work runs only when called off the UI thread,
        /// and Invoke marshals it onto that thread so the list box and tempHttpRecords are touched
        /// from one thread; a call already on the UI thread does nothing.
        /// </summary>
        private void Fiddler_BeforeResponse(Session session)
        {
            if (this.listBoxRecord.InvokeRequired)
            {
                this.listBoxRecord.Invoke((MethodInvoker)delegate()
                {

                    // get data from fiddler
                    var url = new Uri(session.fullUrl);
                    var query = RequestHelper.GetRequestQueryAsDictionary(url);
                    var method = session.oRequest.headers.HTTPMethod;
                    // Patterns are recompiled for each session from the text boxes, which stay
                    // disabled while recording.
                    var filterAllowRegex = this.textBoxAllowRegexFilter.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(s => new Regex(s)).ToList();
                    // A URL is kept when the allow list is empty or any allow pattern matches, and
                    // no exclude pattern matches; e.g. allow "/api/" with exclude "\.png$" keeps
                    // an /api/ page but drops an /api/ image ending in .png.
                    var filterNotAllowRegex = this.textBoxNotAllowRegexFilter.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Select(s => new Regex(s)).ToList();

                    // filter
                    if (filterAllowRegex.Count == 0 || filterAllowRegex.Any(f => f.IsMatch(url.AbsoluteUri)))
                        if (!filterNotAllowRegex.Any(f => f.IsMatch(url.AbsoluteUri)))
                        {
                            // get data from fiddler session
                            var requestHeader = Enumerable.Range(0, session.oRequest.headers.Count()).Select(i => new KeyValuePair<string, string>(session.oRequest.headers[i].Name, session.oRequest.headers[i].Value)).ToList();
                            // Bodies are decoded with the proxy's header encoding and empty bodies
                            // become null; post data is parsed only for a POST with a non-blank
                            // body.
                            var requestBody = session.RequestBody != null && session.RequestBody.Length > 0 ? CONFIG.oHeaderEncoding.GetString(session.RequestBody) : null;
                            var postData = string.Equals(method, "POST", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(requestBody) ? RequestHelper.GetRequestPostAsDictionary(requestBody) : null;
                            var responseStatus = session.responseCode;
                            var responseHeader = Enumerable.Range(0, session.oResponse.headers.Count()).Select(i => new KeyValuePair<string, string>(session.oResponse.headers[i].Name, session.oResponse.headers[i].Value)).ToList();
                            var responseBody = session.ResponseBody != null && session.ResponseBody.Length > 0 ? CONFIG.oHeaderEncoding.GetString(session.ResponseBody) : null;

                            // record
                            this.tempHttpRecords.Add(new HttpRecord(url, query, method, requestHeader, requestBody, postData, responseStatus, responseHeader, responseBody));
                            // Uses the same text format as wizardPageRecord_Show, so the list
                            // looks the same after returning to the page.
                            this.listBoxRecord.Items.Add(string.Format("{0}{1} : {2}", method,
                                responseStatus > 0 ? string.Format("({0} {1})", responseStatus, Enum.GetName(typeof(HttpStatusCode), responseStatus)) : null,
                                url.AbsoluteUri));
                        }
                });
            }
        }

        /// <summary>
        /// Owner-draws each entry; entries not starting with GET or POST are drawn gray unless
        /// selected, marking the ones wizardPageRecord_CloseFromNext will drop.
        /// </summary>
        private void listBoxRecord_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            int index = e.Index;

            // The index can be -1, e.g. for an empty list that still redraws, so only the
            // background and focus are drawn then.
            if (index >= 0 && index < this.listBoxRecord.Items.Count)
            {
                string text = listBoxRecord.Items[index].ToString();
                Graphics g = e.Graphics;

                //background color with the inside of the ListBox
                using (SolidBrush backgroundColorBrush = new SolidBrush(e.BackColor))
                {
                    g.FillRectangle(backgroundColorBrush, e.Bounds);
                }

                //dynamically sets the color of the text to make sure its readable
                var color = text.StartsWith("GET") || text.StartsWith("POST") || isSelected ? e.ForeColor : Color.Gray;
                using (SolidBrush foreColorBrush = new SolidBrush(color))
                {
                    //draws the string with the new fore color 
                    g.DrawString(text, e.Font, foreColorBrush, listBoxRecord.GetItemRectangle(index).Location);
                }
            }

            e.DrawFocusRectangle();//Draw the focus rectangle around the selected item.
        }

        /// <summary>
        /// Detaches the callback and shuts the proxy down, then restores the controls; Next depends
        /// on whether any record was captured.
        /// </summary>
        private void buttonStop_Click(object sender, EventArgs e)
        {
            FiddlerApplication.BeforeResponse -= new SessionStateHandler(Fiddler_BeforeResponse);
            FiddlerApplication.Shutdown();

            this.textBoxAllowRegexFilter.Enabled = true;
            this.textBoxNotAllowRegexFilter.Enabled = true;
            this.buttonStart.Enabled = true;
            this.buttonStop.Enabled = false;
            this.labelRecording.Visible = false;
            this.wizard.BackEnabled = true;
            this.wizard.NextEnabled = this.tempHttpRecords != null && this.tempHttpRecords.Count > 0;
        }

        /// <summary>
        /// Clears the working list in place; it is null only if recording never started on a new
        /// scenario.
        /// </summary>
        private void buttonClear_Click(object sender, EventArgs e)
        {
            if (this.tempHttpRecords != null)
            {
                this.tempHttpRecords.Clear();
            }
            this.listBoxRecord.Items.Clear();
            this.wizard.NextEnabled = false;
        }

        /// <summary>
        /// Commits only GET and POST records, compared case-insensitively, replacing whatever the
        /// scenario held; other methods stay in the working list and on the page. tempHttpRecords
        /// is non-null here because Next is enabled only once records exist.
        /// </summary>
        private void wizardPageRecord_CloseFromNext(object sender, PageEventArgs e)
        {
            // save scenario
            this.httpScenario.HttpRecords.Clear();
            this.httpScenario.HttpRecords.AddRange(this.tempHttpRecords.Where(o => string.Equals(o.Method, "GET", StringComparison.OrdinalIgnoreCase) || string.Equals(o.Method, "POST", StringComparison.OrdinalIgnoreCase)));
        }

        #endregion

        #region Design

        /// <summary>
        /// Builds one collapsed expando per committed record, tagged with the record Id; the editor
        /// inside is created lazily the first time an expando is expanded, so unopened records
        /// carry no RecordDescription.
        /// </summary>
        private void wizardPageDesign_Show(object sender, EventArgs e)
        {
            this.taskPaneDesign.Expandos.Clear();

            for (int i = 0; i < this.httpScenario.HttpRecords.Count; i++)
            {
                HttpRecord httpRecord = this.httpScenario.HttpRecords[i];
                var expando = new Expando
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                    Text = string.Format("{0}{1} : {2}", httpRecord.Method,
                        httpRecord.ResponseStatus > 0 ? string.Format("({0} {1})", httpRecord.ResponseStatus, Enum.GetName(typeof(HttpStatusCode), httpRecord.ResponseStatus)) : null,
                        httpRecord.Uri.AbsoluteUri),
                    Collapsed = true,
                    Tag = httpRecord.Id
                };

                this.taskPaneDesign.Expandos.Add(expando);
                // httpRecord and expando are per-iteration locals, so each lambda captures its own
                // record and expando.
                expando.StateChanged += (o, ea) =>
                {
                    // expanded and empty?
                    if (!expando.Collapsed && expando.Items.Count == 0)
                    {
                        // The editor receives a Clone of the record and of the data source
                        // (DataTable.Clone copies columns, not rows); edits are read back from its
                        // Record property when saving or leaving the page.
                        var recordDescription = new RecordDescription
                        {
                            Location = new Point(10, 30),
                            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                            Tag = httpRecord.Id
                        };
                        recordDescription.Populate(this.httpScenario.DataSource != null ? this.httpScenario.DataSource.Clone() : null, (HttpRecord)httpRecord.Clone());
                        // Height is the lowest child's bottom edge plus 10 pixels, e.g. a last
                        // child at Y 200 with height 21 gives 231.
                        recordDescription.Size = new Size(expando.Size.Width - 20, recordDescription.Controls.OfType<Control>().Max(c => c.Location.Y + c.Size.Height) + 10);
                        expando.Items.Add(recordDescription);

                        // add delete button
                        var deleteRecord = new Button
                        {
                            Text = "Delete",
                            Anchor = AnchorStyles.Top | AnchorStyles.Right
                        };
                        // Deleting removes only the expando; the record leaves the scenario when
                        // buttonSave_Click or wizardPageDesign_CloseFromNext finds no expando with
                        // its Id.
                        deleteRecord.Click += (s, e2) =>
                        {
                            this.taskPaneDesign.Expandos.Remove(expando);
                            if (this.taskPaneDesign.Expandos.Count == 0)
                            {
                                this.wizard.NextEnabled = false;
                            }
                        };
                        expando.Items.Add(deleteRecord);
                        // Placed at the top right inside the padding and brought to front so the
                        // editor does not cover it; ExpandedHeight is then set to the lowest
                        // item's bottom plus 3 so the whole editor fits.
                        deleteRecord.Location = new Point(expando.Width - deleteRecord.Width - expando.Padding.Right, expando.Padding.Top + 20);
                        deleteRecord.BringToFront();

                        // set expando size
                        expando.ExpandedHeight = expando.Items.Count == 0 ? 50 : expando.Items.OfType<Control>().Max(c => c.Location.Y + c.Size.Height) + 3;
                    }
                };
            }

            // do not allow to continue when the scenario is empty
            if (this.taskPaneDesign.Expandos.Count == 0)
            {
                // An empty scenario cannot be tested, so Next stays off.
                this.wizard.NextEnabled = false;
            }
        }

        /// <summary>
        /// Saves a Clone of the committed scenario after applying the same rebuild as
        /// wizardPageDesign_CloseFromNext, leaving httpScenario itself unchanged.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            if (this.saveFileDialogScenario.ShowDialog() == DialogResult.OK)
            {
                // save scenario to disk, dropping deleted records
                var scenario = (HttpScenario)this.httpScenario.Clone();
                // The loop walks a ToList snapshot because the list is modified inside it. For
                // each record with an expando, a copy (from the editor if it was opened, else a
                // clone of the original) is inserted at the record's index and the original
                // removed; records without an expando are only removed. Example: A, B, C with B
                // deleted and A edited gives edited A, then C.
                foreach (HttpRecord record in scenario.HttpRecords.ToList())
                {
                    if (this.taskPaneDesign.Expandos.OfType<Expando>().Any(o => (string)o.Tag == record.Id))
                    {
                        if (this.taskPaneDesign.Expandos.OfType<Expando>().First(o => (string)o.Tag == record.Id).Controls.OfType<RecordDescription>().Any(o => (string)o.Tag == record.Id))
                        {
                            RecordDescription rd = this.taskPaneDesign.Expandos.OfType<Expando>().First(o => (string)o.Tag == record.Id).Controls.OfType<RecordDescription>().First(o => (string)o.Tag == record.Id);
                            scenario.HttpRecords.Insert(scenario.HttpRecords.IndexOf(record), (HttpRecord)rd.Record.Clone());
                        }
                        else
                        {
                            scenario.HttpRecords.Insert(scenario.HttpRecords.IndexOf(record), (HttpRecord)record.Clone());
                        }
                    }
                    scenario.HttpRecords.Remove(record);
                }

                // FileMode.Create overwrites an existing file of the same name.
                using (FileStream binaryFile = new FileStream(this.saveFileDialogScenario.FileName, FileMode.Create))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(binaryFile, scenario);
                }

                MessageBox.Show("The file was successfully saved", "Save", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Commits the design with the same rebuild as buttonSave_Click but on httpScenario, so the
        /// test page replays the edited list. Leaving by Back runs no commit, so design edits are
        /// dropped and the expandos are rebuilt on return.
        /// </summary>
        private void wizardPageDesign_CloseFromNext(object sender, PageEventArgs e)
        {
            // save scenario, dropping deleted records
            foreach (HttpRecord record in this.httpScenario.HttpRecords.ToList())
            {
                if (this.taskPaneDesign.Expandos.OfType<Expando>().Any(o => (string)o.Tag == record.Id))
                {
                    if (this.taskPaneDesign.Expandos.OfType<Expando>().First(o => (string)o.Tag == record.Id).Controls.OfType<RecordDescription>().Any(o => (string)o.Tag == record.Id))
                    {
                        RecordDescription rd = this.taskPaneDesign.Expandos.OfType<Expando>().First(o => (string)o.Tag == record.Id).Controls.OfType<RecordDescription>().First(o => (string)o.Tag == record.Id);
                        this.httpScenario.HttpRecords.Insert(this.httpScenario.HttpRecords.IndexOf(record), (HttpRecord)rd.Record.Clone());
                    }
                    else
                    {
                        this.httpScenario.HttpRecords.Insert(this.httpScenario.HttpRecords.IndexOf(record), (HttpRecord)record.Clone());
                    }
                }
                this.httpScenario.HttpRecords.Remove(record);
            }
        }

        #endregion

        #region Testing

        /// <summary>
        /// Every worker started in the current test run, replacements included; cleared at each
        /// start and scanned to tell when all have finished.
        /// </summary>
        private List<BackgroundWorker> workers = new List<BackgroundWorker>();
        /// <summary>
        /// Guards the merge of worker results into httpResults.
        /// </summary>
        private static object _sync = new object();

        /// <summary>
        /// Disables Next while on the page and builds a fresh results table. The four hidden
        /// columns hold running lists per record; hidden mapping keeps them out of the grid's
        /// generated columns, so the visible columns begin with Method and Url.
        /// </summary>
        private void wizardPageTest_Show(object sender, EventArgs e)
        {
            this.wizard.NextEnabled = false;

            // create result data table
            this.httpResults = new DataTable();
            this.httpResults.Columns.AddRange(new DataColumn[] {
                new DataColumn("Id", typeof(string)){ ColumnMapping = MappingType.Hidden},
                new DataColumn("Times", typeof(List<double>)){ ColumnMapping = MappingType.Hidden},
                new DataColumn("Statuses", typeof(List<HttpStatusCode>)){ ColumnMapping = MappingType.Hidden},
                new DataColumn("Exceptions", typeof(List<WebExceptionStatus>)){ ColumnMapping = MappingType.Hidden},
                new DataColumn("Method", typeof(string)){ Caption = "Method"}, 
                new DataColumn("Url", typeof(string)){ Caption = "Url"}, 
                new DataColumn("No", typeof(int)){Caption = "No threads"},
                new DataColumn("Avg", typeof(decimal)){Caption = "Average (ms)"},
                new DataColumn("Status", typeof(string)){ Caption = "Status"},
                new DataColumn("Exception", typeof(string)){ Caption = "Exception"}
            });
        }

        /// <summary>
        /// Locks the controls, seeds one result row per record keyed by its Id, then starts the
        /// configured number of workers. Each gets a Clone of the scenario, the sleep in ms and the
        /// timeout converted to ms, e.g. 100 s becomes 100000.
        /// </summary>
        private void buttonRunTest_Click(object sender, EventArgs e)
        {
            this.panelTestControl.Enabled = false;
            this.buttonStopTest.Enabled = true;
            this.labelRunning.Visible = true;
            this.wizard.BackEnabled = false;
            this.wizard.NextEnabled = false;
            this.workers.Clear();
            this.httpResults.Rows.Clear();

            // fill result data table with data
            foreach (HttpRecord record in this.httpScenario.HttpRecords)
            {
                this.httpResults.Rows.Add(record.Id, new List<double>(), new List<HttpStatusCode>(), new List<WebExceptionStatus>(), record.Method, record.Uri.AbsoluteUri);
            }
            this.dataGridViewResults.DataSource = httpResults;
            this.dataGridViewResults.AutoResizeColumns();
            // Index 1 is Url because the hidden columns have no grid column.
            this.dataGridViewResults.Columns[1].Width = 250;

            // prepare backgroud threads
            for (int i = 0; i < (int)this.numericUpDownConcurrentThreads.Value; i++)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = true;
                worker.WorkerSupportsCancellation = true;
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                this.workers.Add(worker);
                // The argument order (scenario, sleep, timeout) is the order worker_DoWork
                // unpacks.
                worker.RunWorkerAsync(new object[] { this.httpScenario.Clone(), (int)this.numericUpDownRequestSleep.Value, (int)this.numericUpDownRequestTimeout.Value * 1000 });
            }

            // set timer for multiple runs
            if (this.numericUpDownElapseTime.Value > 0)
            {
                // A positive elapse time arms the timer, e.g. 30 gives a 30000 ms interval; until
                // it ticks, each finishing worker is replaced, so the run lasts about that long.
                // With 0 each worker runs the scenario once.
                this.timerTest.Interval = (int)this.numericUpDownElapseTime.Value * 1000;
                this.timerTest.Enabled = true;
            }
        }

        /// <summary>
        /// Stops replacement by disabling the timer and asks busy workers to cancel; a worker
        /// checks only before its next request, so a request in flight finishes first.
        /// </summary>
        private void buttonStopTest_Click(object sender, EventArgs e)
        {
            if (this.timerTest.Enabled)
            {
                this.timerTest.Enabled = false;
            }
            foreach (BackgroundWorker worker in this.workers)
            {
                if (worker.IsBusy)
                {
                    worker.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Replays the scenario once, in order, sharing one cookie container across its requests
        /// like a browser session. Placeholders are resolved on this worker's copy of the records,
        /// swapping each pair in place so list order is kept. Results map record Id to elapsed ms
        /// plus either a status code or a web exception status.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            var current = sender as BackgroundWorker;
            var scenario = (HttpScenario)((object[])e.Argument)[0];
            var requestSleep = (int)((object[])e.Argument)[1];
            var requestTimeout = (int)((object[])e.Argument)[2];
            var httpResults = new Dictionary<string, Tuple<double, HttpStatusCode?, WebExceptionStatus?>>();
            var cookies = new CookieContainer();
            // gets holds each successful response parsed into key/value pairs, the source for
            // [Inherit] post values. One data source row is chosen per run; seeding Random from a
            // new Guid keeps workers started together from sharing a seed.
            var gets = new Dictionary<HttpRecord, List<KeyValuePair<string, string>>>();

            // get data source row randomly
            var dataSourceRow = scenario.DataSource != null ? scenario.DataSource.Rows[new Random(Guid.NewGuid().GetHashCode()).Next(scenario.DataSource.Rows.Count)] : null;

            // run
            foreach (HttpRecord httpRecord in scenario.HttpRecords)
            {
                // Returning here leaves e.Result null, so the completion handler merges nothing
                // from this run.
                if (current.CancellationPending)
                {
                    return;
                }

                HttpWebRequest request = null;
                HttpWebResponse response = null;
                try
                {
                    // make request uri
                    string uri = httpRecord.Uri.AbsoluteUri;
                    if (httpRecord.QueryData != null && httpRecord.QueryData.Count > 0)
                    {
                        // The recorded query is cut from the URL and rebuilt from QueryData; only
                        // [DataSource.] placeholders are resolved in queries, and only when a row
                        // was picked.
                        uri = httpRecord.Uri.AbsoluteUri.Replace(httpRecord.Uri.Query, "");
                        foreach (KeyValuePair<string, string> item in httpRecord.QueryData.Where(o => o.Value != null && o.Value.StartsWith("[DataSource.", StringComparison.OrdinalIgnoreCase) && dataSourceRow != null).ToList())
                        {
                            KeyValuePair<string, string> pair = httpRecord.QueryData.First(o => string.Equals(o.Key, item.Key, StringComparison.OrdinalIgnoreCase));
                            // Strips the prefix and the closing bracket: for [DataSource.Email]
                            // (18 chars) it takes 5 chars from index 12, giving Email. A DBNull
                            // cell becomes a null value.
                            var dsValueName = item.Value.Substring("[DataSource.".Length, item.Value.Length - "[DataSource.]".Length);
                            var dsValue = dataSourceRow[dsValueName] == DBNull.Value ? null : string.Format("{0}", dataSourceRow[dsValueName]);
                            httpRecord.QueryData.Insert(httpRecord.QueryData.IndexOf(pair), new KeyValuePair<string, string>(pair.Key, dsValue));
                            httpRecord.QueryData.Remove(pair);
                        }
                        uri = string.Format("{0}?{1}", uri, RequestHelper.GetRequestQueryAsContent(httpRecord.QueryData));
                    }

                    // create request
                    if (string.Equals(httpRecord.Method, "GET", StringComparison.OrdinalIgnoreCase))
                    {
                        request = RequestHelper.BuildGet(new Uri(uri), requestTimeout, httpRecord.RequestHeaders, cookies);
                    }
                    else if (string.Equals(httpRecord.Method, "POST", StringComparison.OrdinalIgnoreCase))
                    {
                        // make post string
                        string post = null;
                        if (httpRecord.PostData != null && httpRecord.PostData.Count > 0)
                        {
                            // [Inherit] takes the value for the same key from the parsed response
                            // of an earlier request in this run whose URL equals this record's
                            // URL, searching gets from the end; with no match the value becomes
                            // null.
                            foreach (KeyValuePair<string, string> item in httpRecord.PostData.Where(o => o.Value != null && o.Value.Equals("[Inherit]", StringComparison.OrdinalIgnoreCase)).ToList())
                            {
                                var pair = httpRecord.PostData.First(o => string.Equals(o.Key, item.Key, StringComparison.OrdinalIgnoreCase));
                                var inheritedValue = gets.Reverse().FirstOrDefault(i => i.Key.Uri.AbsoluteUri.Equals(httpRecord.Uri.AbsoluteUri, StringComparison.OrdinalIgnoreCase)).Value;
                                var value = inheritedValue != null && inheritedValue.Any(o => string.Equals(o.Key, pair.Key, StringComparison.OrdinalIgnoreCase)) ? inheritedValue.First(o => string.Equals(o.Key, pair.Key, StringComparison.OrdinalIgnoreCase)).Value : null;
                                httpRecord.PostData.Insert(httpRecord.PostData.IndexOf(pair), new KeyValuePair<string, string>(pair.Key, value));
                                httpRecord.PostData.Remove(pair);
                            }
                            // Data source placeholders are resolved after [Inherit], with the same
                            // prefix and bracket stripping as in the query case.
                            foreach (KeyValuePair<string, string> item in httpRecord.PostData.Where(o => o.Value != null && o.Value.StartsWith("[DataSource.", StringComparison.OrdinalIgnoreCase) && dataSourceRow != null).ToList())
                            {
                                var pair = httpRecord.PostData.First(o => string.Equals(o.Key, item.Key, StringComparison.OrdinalIgnoreCase));
                                var dsValueName = item.Value.Substring("[DataSource.".Length, item.Value.Length - "[DataSource.]".Length);
                                var dsValue = dataSourceRow[dsValueName] == DBNull.Value ? null : string.Format("{0}", dataSourceRow[dsValueName]);
                                httpRecord.PostData.Insert(httpRecord.PostData.IndexOf(pair), new KeyValuePair<string, string>(pair.Key, dsValue));
                                httpRecord.PostData.Remove(pair);
                            }
                            post = RequestHelper.GetRequestPostAsContent(httpRecord.PostData);
                        }

                        request = RequestHelper.BuildPost(new Uri(uri), requestTimeout, httpRecord.RequestHeaders, post, cookies);
                    }
                    else
                    {
                        // Any other method ends up recorded as an unknown error by the outer
                        // catch.
                        throw new Exception(string.Format("Method {0} not supported yet", httpRecord.Method));
                    }

                    // get response
                    var start = DateTime.Now; // measure time
                    // Timing starts just before the request is sent and, on success, stops in the
                    // finally after the body has been read and parsed, so download and parsing
                    // time are included.
                    try
                    {
                        response = (HttpWebResponse)request.GetResponse();

                        Stream responseContent = response.GetResponseStream();
                        if (responseContent != null && responseContent.CanRead)
                        {
                            using (StreamReader reader = new StreamReader(responseContent))
                            {
                                var responseString = reader.ReadToEnd();
                                gets.Add(httpRecord, RequestHelper.GetResponsePostAsDictionary(responseString, httpRecord.IsAjax));
                            }
                        }
                    }
                    catch (WebException ex)
                    {
                        // A WebException carrying a response, e.g. a 404, is recorded in the
                        // finally with its status code; one without, e.g. a timeout, is recorded
                        // here with its exception status. Either way it rethrows to the outer
                        // catch.
                        response = ex.Response as HttpWebResponse;

                        if (request != null && response == null)
                        {
                            //  collect error state
                            httpResults.Add(httpRecord.Id, new Tuple<double, HttpStatusCode?, WebExceptionStatus?>((DateTime.Now - start).TotalMilliseconds, default(HttpStatusCode?), ex.Status));
                        }

                        // bubble up
                        throw;
                    }
                    catch (Exception)
                    {
                        // bubble up
                        throw;
                    }
                    finally 
                    {
                        if (request != null && response != null)
                        {
                            // collect data
                            httpResults.Add(httpRecord.Id, new Tuple<double, HttpStatusCode?, WebExceptionStatus?>((DateTime.Now - start).TotalMilliseconds, response.StatusCode, default(WebExceptionStatus?)));
                            response.Close();
                        }
                    }
                }
                catch (Exception)
                {
                    // a failure that is no web error (an unknown data source column, say) is shown
                    // as an unknown error; a web error is already collected
                    if (!httpResults.ContainsKey(httpRecord.Id))
                    {
                        // Recorded with zero elapsed time and UnknownError; it still counts toward
                        // the row's average and count.
                        httpResults.Add(httpRecord.Id, new Tuple<double, HttpStatusCode?, WebExceptionStatus?>(0, default(HttpStatusCode?), WebExceptionStatus.UnknownError));
                    }
                }
                finally
                {
                    // sleep
                    if (requestSleep > 0)
                    {
                        // The pause follows every request, failed ones included.
                        Thread.Sleep(requestSleep);
                    }
                }
            }

            // provide results to Run Worker Completed
            e.Result = httpResults;
        }

        /// <summary>
        /// One tick ends the replacement phase; workers already running finish normally.
        /// </summary>
        private void timerTest_Tick(object sender, EventArgs e)
        {
            this.timerTest.Enabled = false;
        }

        /// <summary>
        /// Runs on the UI thread for each finished worker: merges its results into the matching
        /// rows, starts a replacement while the timer is on, and unlocks the page once the timer is
        /// off and no worker is busy.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // only handle if job not cancelled
                if (!e.Cancelled)
                {
                    // get results
                    var httpResults = (Dictionary<string, Tuple<double, HttpStatusCode?, WebExceptionStatus?>>)e.Result;
                    if (httpResults != null)
                    {
                        // use lock to sync gridview
                        lock (_sync)
                        {
                            // update gridview
                            foreach (KeyValuePair<string, Tuple<double, HttpStatusCode?, WebExceptionStatus?>> kvp in httpResults)
                            {
                                // get row
                                DataRow row = this.httpResults.Rows.OfType<DataRow>().First(r => (string)r["Id"] == kvp.Key);
                                if (row != null)
                                {
                                    // update
                                    var times = row["Times"] as List<double>;
                                    // Each merge appends to the row's lists and recomputes the
                                    // shown values; e.g. times 120.5 and 130.25 give No 2 and Avg
                                    // 125.38. Status and Exception show the distinct values
                                    // comma-joined, such as OK,NotFound.
                                    times.Add(kvp.Value.Item1);
                                    row["Avg"] = string.Format("{0:0.##}", times.Average());
                                    row["No"] = times.Count;
                                    if (kvp.Value.Item2 != null)
                                    {
                                        var statuses = row["Statuses"] as List<HttpStatusCode>;
                                        statuses.Add(kvp.Value.Item2.Value);
                                        row["Status"] = string.Join(",", statuses.Distinct());
                                    }
                                    if (kvp.Value.Item3 != null)
                                    {
                                        var exceptions = row["Exceptions"] as List<WebExceptionStatus>;
                                        exceptions.Add(kvp.Value.Item3.Value);
                                        row["Exception"] = string.Join(",", exceptions.Distinct());
                                    }
                                }
                            }

                            // resize
                            this.dataGridViewResults.AutoResizeColumns();
                            this.dataGridViewResults.Columns[1].Width = 250;
                        }
                    }

                    // create worker again
                    if (this.timerTest.Enabled)
                    {
                        // A replacement gets a fresh Clone and the current control values, and
                        // joins the workers list so the busy check below sees it.
                        BackgroundWorker worker = new BackgroundWorker();
                        worker.WorkerReportsProgress = true;
                        worker.WorkerSupportsCancellation = true;
                        worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                        this.workers.Add(worker);
                        worker.RunWorkerAsync(new object[] { this.httpScenario.Clone(), (int)this.numericUpDownRequestSleep.Value, (int)this.numericUpDownRequestTimeout.Value * 1000 });
                    }
                }
            }
            finally 
            {
                // enable control panel only after all threads finish
                if (!this.timerTest.Enabled)
                {
                    // The controls come back once no worker in the list reports busy.
                    if (!this.workers.Any(o => o.IsBusy))
                    {
                        this.panelTestControl.Enabled = true;
                        this.buttonStopTest.Enabled = false;
                        this.labelRunning.Visible = false;
                        this.wizard.BackEnabled = true;
                        this.wizard.NextEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Copies each column's Caption into the matching grid header; hidden results columns have
        /// no grid column, hence the Contains check.
        /// </summary>
        private void dataGridViewResults_DataSourceChanged(object sender, EventArgs e)
        {
            // set captions
            DataTable dt = this.dataGridViewResults.DataSource as DataTable;
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                if (this.dataGridViewResults.Columns.Contains(dt.Columns[i].ColumnName))
                {
                    this.dataGridViewResults.Columns[dt.Columns[i].ColumnName].HeaderText = dt.Columns[i].Caption;
                }
            }
        }

        /// <summary>
        /// Both close handlers lift the Next lock set in wizardPageTest_Show, so the neighbouring
        /// page starts with Next enabled.
        /// </summary>
        private void wizardPageTest_CloseFromBack(object sender, PageEventArgs e)
        {
            this.wizard.NextEnabled = true;
        }

        private void wizardPageTest_CloseFromNext(object sender, PageEventArgs e)
        {
            this.wizard.NextEnabled = true;
        }

        #endregion
        #endregion
    }
}
