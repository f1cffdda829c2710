/*
 * Shows one captured HTTP record in three tabs: parameters, request and response. Populate binds
 * the record's query and post parameters into grids whose value column is an editable combo box,
 * binds headers into read-only grids, fills the body text boxes and removes layout rows for
 * sections that do not apply. The editing handlers fill each combo with the captured value and
 * "[DataSource.column]" tokens built from the supplied table. They also accept typed custom values
 * through a CellValidating/CellValidated pair that shares state through the cell's Tag. Reading
 * Record copies the grid rows back into the record's lists, so every read has side effects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace HttpRider
{
	public class RecordDescription : UserControl
	{

		/// <summary>
		/// Backing store for Record. It is set only by Populate, and the Record getter rewrites its
		/// QueryData and PostData lists from the grids on each read.
		/// </summary>
		private HttpRecord _record;
		private IContainer components;
		private TabControl tabControlRecordDescription;
		private TabPage tabPageRequest;
		private TableLayoutPanel tableLayoutPanelRequest;
		private Label labelHeadersRequest;
		private DataGridView dataGridViewHeadersRequest;
		private Label labelBodyRequest;
		private TabPage tabPageResponse;
		private TabPage tabPageParameters;
		private TableLayoutPanel tableLayoutPanelParameters;
		private Label labelQueryData;
		private DataGridView dataGridViewQueryData;
		private Label labelPostData;
		private DataGridView dataGridViewPostData;
		private TextBox textBoxBodyRequest;
		private TableLayoutPanel tableLayoutPanelResponse;
		private Label labelHeadersResponse;
		private DataGridView dataGridViewHeadersResponse;
		private DataGridViewTextBoxColumn ColumnResponseKey;
		private DataGridViewTextBoxColumn ColumnResponseValue;
		private Label labelBodyResponse;
		private TextBox textBoxBodyResponse;
		private DataGridViewTextBoxColumn ColumnQueryKey;
		private DataGridViewComboBoxColumn ColumnQueryValue;
		private DataGridViewTextBoxColumn ColumnPostKey;
		private DataGridViewComboBoxColumn ColumnPostValue;
		private DataGridViewTextBoxColumn ColumnKey;
		private DataGridViewTextBoxColumn ColumnValue;

		public RecordDescription()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Requires a non-null record; dataSource may be null, and the handlers then offer no
		/// "[DataSource.…]" tokens. Each call removes row styles and lowers RowCount on the layouts
		/// rather than restoring the designer layout.
		/// </summary>
		public void Populate(DataTable dataSource, HttpRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}
			DataSource = dataSource;
			Record = record;

			// Null parameter lists become empty local lists so the Select and Count calls below
			// work. These empty lists are not stored back into the record.
			var queryParameters = record.QueryData ??
					new List<KeyValuePair<string, string>>();
			var postParameters = record.PostData ??
					new List<KeyValuePair<string, string>>();

			//Populate macro requirements
			(dataGridViewQueryData.Columns[1] as DataGridViewComboBoxColumn).Items
					.AddRange(
							queryParameters.Select(o => o.Value).OfType<object>().ToArray());
			// With auto-generation off, binding to the projected objects reuses the designer's
			// Key/Value columns through DataPropertyName instead of adding extra columns. The
			// captured values were added to the combo column's Items first because a combo cell
			// rejects a bound value missing from its list.
			dataGridViewQueryData.AutoGenerateColumns = false;
			// The grid binds to a new list of KVP objects, so user edits stay in the grid until
			// the Record getter reads them back.
			dataGridViewQueryData.DataSource =
					queryParameters.Select(o => new KVP
					                            	{
					                            		Key = o.Key,
					                            		Value = o.Value
					                            	}).ToList();
			dataGridViewQueryData.Columns[0].DataPropertyName = "Key";
			dataGridViewQueryData.Columns[1].DataPropertyName = "Value";

			// The comparison ignores case, so "POST" and "post" both show the post grid.
			if (string.Equals(record.Method, "post", StringComparison.OrdinalIgnoreCase))
			{
				(dataGridViewPostData.Columns[1] as DataGridViewComboBoxColumn).Items
						.AddRange(
								postParameters.Select(o => o.Value).OfType<object>().ToArray());
				dataGridViewPostData.AutoGenerateColumns = false;
				dataGridViewPostData.DataSource =
						postParameters.Select(o => new KVP
						                            	{
						                            		Key = o.Key,
						                            		Value = o.Value
						                            	}).ToList();
				dataGridViewPostData.Columns[0].DataPropertyName = "Key";
				dataGridViewPostData.Columns[1].DataPropertyName = "Value";

				//Calculate height of each table based on number of parameters
				if (queryParameters.Count + postParameters.Count > 0)
				{
					// Splits the two grid rows' percent heights by parameter count and clamps each
					// to 10..90. Example: 3 query and 1 post gives 3*100/4 = 75 and 25. With 0
					// query and 5 post, 0 is raised to 10 and 100 is lowered to 90. The sum > 0
					// check avoids dividing by zero.
					tableLayoutPanelParameters
							.RowStyles[
							tableLayoutPanelParameters.GetRow(dataGridViewQueryData)]
							.Height =
							(float)
							Math.Max(
									Math.Min(
											Math.Round((decimal)
											           queryParameters.Count*100
											           /
											           (queryParameters.Count + postParameters.Count),
											           0), 90), 10);
					tableLayoutPanelParameters
							.RowStyles[
							tableLayoutPanelParameters.GetRow(dataGridViewPostData)]
							.Height =
							(float)
							Math.Max(
									Math.Min(
											Math.Round((decimal)
											           postParameters.Count*100/
											           (queryParameters.Count + postParameters.Count),
											           0), 90), 10);
				}
			}
			else
			{
				// The grid's style (row 3) is removed before the label's (row 2), so the label's
				// index still points at its own style. RowCount then drops by the two emptied
				// rows.
				tableLayoutPanelParameters.RowStyles.RemoveAt(
						tableLayoutPanelParameters.GetRow(dataGridViewPostData));
				dataGridViewPostData.Visible = false;
				tableLayoutPanelParameters.RowStyles.RemoveAt(
						tableLayoutPanelParameters.GetRow(labelPostData));
				labelPostData.Visible = false;
				tableLayoutPanelParameters.RowCount -= 2;
			}

			//Populate request headers
			dataGridViewHeadersRequest.AutoGenerateColumns = false;
			dataGridViewHeadersRequest.DataSource =
					record.RequestHeaders ??
					new List<KeyValuePair<string, string>>();
			dataGridViewHeadersRequest.Columns[0].DataPropertyName = "Key";
			dataGridViewHeadersRequest.Columns[1].DataPropertyName = "Value";
			// The request body is shown only for POST with non-null content. Otherwise the body
			// rows are removed in the same grid-then-label order as above.
			if (string.Equals(record.Method, "post", StringComparison.OrdinalIgnoreCase) &&
			    record.RequestContent != null)
			{
				textBoxBodyRequest.Text = record.RequestContent;
			}
			else
			{
				tableLayoutPanelRequest.RowStyles.RemoveAt(
						tableLayoutPanelRequest.GetRow(textBoxBodyRequest));
				textBoxBodyRequest.Visible = false;
				tableLayoutPanelRequest.RowStyles.RemoveAt(
						tableLayoutPanelRequest.GetRow(labelBodyRequest));
				labelBodyRequest.Visible = false;
				tableLayoutPanelRequest.RowCount -= 2;
			}

			//Populate response headers
			dataGridViewHeadersResponse.AutoGenerateColumns = false;
			dataGridViewHeadersResponse.DataSource =
					record.ResponseHeaders ??
					new List<KeyValuePair<string, string>>();
			dataGridViewHeadersResponse.Columns[0].DataPropertyName = "Key";
			dataGridViewHeadersResponse.Columns[1].DataPropertyName = "Value";

			// Unlike the request body, the response body is shown whenever content exists,
			// whatever the method.
			if (record.ResponseContent != null)
			{
				textBoxBodyResponse.Text = record.ResponseContent;
			}
			else
			{
				tableLayoutPanelResponse.RowStyles.RemoveAt(
						tableLayoutPanelResponse.GetRow(textBoxBodyResponse));
				textBoxBodyResponse.Visible = false;
				tableLayoutPanelResponse.RowStyles.RemoveAt(
						tableLayoutPanelResponse.GetRow(labelBodyResponse));
				labelBodyResponse.Visible = false;
				tableLayoutPanelResponse.RowCount -= 2;
			}

			//Fix rows indices
			for (int i = 0; i < tableLayoutPanelParameters.Controls.Count; i++)
			{
				// Reassigns each control to the row equal to its position in the panel's Controls
				// collection.
				tableLayoutPanelParameters.SetRow(
						tableLayoutPanelParameters.Controls[i], i);
			}
			for (int i = 0; i < tableLayoutPanelRequest.Controls.Count; i++)
			{
				tableLayoutPanelRequest.SetRow(
						tableLayoutPanelRequest.Controls[i], i);
			}
			for (int i = 0; i < tableLayoutPanelResponse.Controls.Count; i++)
			{
				tableLayoutPanelResponse.SetRow(
						tableLayoutPanelResponse.Controls[i], i);
			}
		}

		/// <summary>
		/// Rebuilds the editor's list only when it is not already in DropDown style; DropDown lets
		/// the user type a value outside the list. Reading Record runs its getter, which first
		/// refills PostData from the grid rows, so the first item is the grid's current value for
		/// this row. For a table with columns Id and Email, the list becomes that value,
		/// "[Inherit]", "[DataSource.Id]" and "[DataSource.Email]".
		/// </summary>
		private void dataGridViewPostData_EditingControlShowing(object sender,
		                                                        DataGridViewEditingControlShowingEventArgs
		                                                        	e)
		{
			if (e.Control is ComboBox)
			{
				if (((ComboBox) e.Control).DropDownStyle != ComboBoxStyle.DropDown)
				{
					((ComboBox) e.Control).DropDownStyle = ComboBoxStyle.DropDown;

					((ComboBox) e.Control).Items.Clear();
					((ComboBox) e.Control).Items.Add(
							Record.PostData[dataGridViewPostData.CurrentCell.RowIndex].
									Value);
					((ComboBox) e.Control).Items.Add("[Inherit]");
					if (DataSource != null)
					{
						((ComboBox) e.Control).Items.AddRange(
								(from DataColumn c in DataSource.Columns
								 select
										 string.Format("[DataSource.{0}]", c.ColumnName)).
										ToArray());
					}
				}
			}
		}

		/// <summary>
		/// A typed value absent from the cell's items is added there so the combo cell accepts it,
		/// and is parked in Tag. CellValidated then makes it the cell value.
		/// </summary>
		private void dataGridViewPostData_CellValidating(object sender,
		                                                 DataGridViewCellValidatingEventArgs
		                                                 	e)
		{
			if (dataGridViewPostData.Rows[e.RowIndex].Cells[e.ColumnIndex] is
			    DataGridViewComboBoxCell)
			{
				DataGridViewComboBoxCell cell =
						(DataGridViewComboBoxCell)
						dataGridViewPostData.Rows[e.RowIndex].Cells[e.ColumnIndex];
				if (cell.IsInEditMode)
				{
					if (!cell.Items.Contains(e.FormattedValue))
					{
						cell.Items.Add(e.FormattedValue);
						cell.Tag = e.FormattedValue;
					}
				}
			}
		}

		/// <summary>
		/// Completes the CellValidating step: assigns the parked value and clears Tag, so a later
		/// validation with no new value leaves the cell unchanged.
		/// </summary>
		private void dataGridViewPostData_CellValidated(object sender,
		                                                DataGridViewCellEventArgs
		                                                	e)
		{
			if (dataGridViewPostData.Rows[e.RowIndex].Cells[e.ColumnIndex] is
			    DataGridViewComboBoxCell)
			{
				DataGridViewComboBoxCell cell =
						(DataGridViewComboBoxCell)
						dataGridViewPostData.Rows[e.RowIndex].Cells[e.ColumnIndex];
				if (cell.IsInEditMode && cell.Tag != null)
				{
					cell.Value = cell.Tag;
					cell.Tag = null;
				}
			}
		}

		/// <summary>
		/// Same list building as the post grid, except that no "[Inherit]" entry is offered for
		/// query values.
		/// </summary>
		private void dataGridViewQueryData_EditingControlShowing(object sender,
		                                                         DataGridViewEditingControlShowingEventArgs
		                                                         	e)
		{
			if (e.Control is ComboBox)
			{
				if (((ComboBox) e.Control).DropDownStyle != ComboBoxStyle.DropDown)
				{
					((ComboBox) e.Control).DropDownStyle = ComboBoxStyle.DropDown;
					
					((ComboBox) e.Control).Items.Clear();
					((ComboBox) e.Control).Items.Add(
							Record.
									QueryData[
									dataGridViewQueryData.CurrentCell.RowIndex].
									Value);
					if (DataSource != null)
					{
						((ComboBox) e.Control).Items.AddRange(
								(from DataColumn c in DataSource.Columns
								 select
										 string.Format("[DataSource.{0}]", c.ColumnName)).
										ToArray());
					}
				}
			}
		}

		/// <summary>
		/// Same add-and-park step as the post grid's CellValidating, sharing state with
		/// CellValidated through the cell's Tag.
		/// </summary>
		private void dataGridViewQueryData_CellValidating(object sender,
		                                                  DataGridViewCellValidatingEventArgs
		                                                  	e)
		{
			if (dataGridViewQueryData.Rows[e.RowIndex].Cells[e.ColumnIndex] is
			    DataGridViewComboBoxCell)
			{
				DataGridViewComboBoxCell cell =
						(DataGridViewComboBoxCell)
						dataGridViewQueryData.Rows[e.RowIndex].Cells[e.ColumnIndex];
				if (cell.IsInEditMode)
				{
					if (!cell.Items.Contains(e.FormattedValue))
					{
						cell.Items.Add(e.FormattedValue);
						cell.Tag = e.FormattedValue;
					}
				}
			}
		}

		/// <summary>
		/// Assigns the value parked during CellValidating, then clears Tag.
		/// </summary>
		private void dataGridViewQueryData_CellValidated(object sender,
		                                                 DataGridViewCellEventArgs
		                                                 	e)
		{
			if (dataGridViewQueryData.Rows[e.RowIndex].Cells[e.ColumnIndex] is
			    DataGridViewComboBoxCell)
			{
				DataGridViewComboBoxCell cell =
						(DataGridViewComboBoxCell)
						dataGridViewQueryData.Rows[e.RowIndex].Cells[e.ColumnIndex];
				if (cell.IsInEditMode && cell.Tag != null)
				{
					cell.Value = cell.Tag;
					cell.Tag = null;
				}
			}
		}

		/// <summary>
		/// Table whose column names become the "[DataSource.name]" tokens in both value combos. It
		/// is set only through Populate.
		/// </summary>
		public DataTable DataSource
		{
			get; private set;
		}

		/// <summary>
		/// Each read clears QueryData and refills it with one pair per grid row, and does the same
		/// for PostData when the method is POST. A list that was null at Populate stays null,
		/// because only existing lists are refilled.
		/// </summary>
		public HttpRecord Record
		{
			get
			{
				if (_record != null)
				{
					if (_record.QueryData != null)
					{
						//Get query parameters back from DataGridView
						_record.QueryData.Clear();
						foreach (DataGridViewRow row in
								dataGridViewQueryData.Rows)
						{
							_record.QueryData.Add(
									new KeyValuePair<string, string>(
											(string) row.Cells[0].Value,
											(string) row.Cells[1].Value));
						}
					}
					if (string.Equals(_record.Method, "post",
					                  StringComparison.OrdinalIgnoreCase) &&
					    _record.PostData != null)
					{
						//Get post parameters back from DataGridView
						_record.PostData.Clear();
						foreach (DataGridViewRow row in dataGridViewPostData.Rows)
						{
							_record.PostData.Add(
									new KeyValuePair<string, string>(
											(string) row.Cells[0].Value,
											(string) row.Cells[1].Value));
						}
					}
				}

				return _record;
			}
			// Only Populate assigns the record; callers read it back through the getter after
			// editing.
			private set
			{
				_record = value;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing
				    && components != null)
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
			this.tabControlRecordDescription = new System.Windows.Forms.TabControl();
			this.tabPageParameters = new System.Windows.Forms.TabPage();
			this.tableLayoutPanelParameters = new System.Windows.Forms.TableLayoutPanel();
			this.labelQueryData = new System.Windows.Forms.Label();
			this.dataGridViewQueryData = new System.Windows.Forms.DataGridView();
			this.labelPostData = new System.Windows.Forms.Label();
			this.dataGridViewPostData = new System.Windows.Forms.DataGridView();
			this.tabPageRequest = new System.Windows.Forms.TabPage();
			this.tableLayoutPanelRequest = new System.Windows.Forms.TableLayoutPanel();
			this.labelHeadersRequest = new System.Windows.Forms.Label();
			this.dataGridViewHeadersRequest = new System.Windows.Forms.DataGridView();
			this.labelBodyRequest = new System.Windows.Forms.Label();
			this.textBoxBodyRequest = new System.Windows.Forms.TextBox();
			this.tabPageResponse = new System.Windows.Forms.TabPage();
			this.tableLayoutPanelResponse = new System.Windows.Forms.TableLayoutPanel();
			this.labelHeadersResponse = new System.Windows.Forms.Label();
			this.dataGridViewHeadersResponse = new System.Windows.Forms.DataGridView();
			this.ColumnResponseKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnResponseValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.labelBodyResponse = new System.Windows.Forms.Label();
			this.textBoxBodyResponse = new System.Windows.Forms.TextBox();
			this.ColumnQueryKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnQueryValue = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.ColumnPostKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnPostValue = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.ColumnKey = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tabControlRecordDescription.SuspendLayout();
			this.tabPageParameters.SuspendLayout();
			this.tableLayoutPanelParameters.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewQueryData)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewPostData)).BeginInit();
			this.tabPageRequest.SuspendLayout();
			this.tableLayoutPanelRequest.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewHeadersRequest)).BeginInit();
			this.tabPageResponse.SuspendLayout();
			this.tableLayoutPanelResponse.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewHeadersResponse)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControlRecordDescription
			// 
			this.tabControlRecordDescription.Controls.Add(this.tabPageParameters);
			this.tabControlRecordDescription.Controls.Add(this.tabPageRequest);
			this.tabControlRecordDescription.Controls.Add(this.tabPageResponse);
			this.tabControlRecordDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlRecordDescription.Location = new System.Drawing.Point(5, 15);
			this.tabControlRecordDescription.Name = "tabControlRecordDescription";
			this.tabControlRecordDescription.SelectedIndex = 0;
			this.tabControlRecordDescription.Size = new System.Drawing.Size(690, 432);
			this.tabControlRecordDescription.TabIndex = 0;
			// 
			// tabPageParameters
			// 
			this.tabPageParameters.Controls.Add(this.tableLayoutPanelParameters);
			this.tabPageParameters.Location = new System.Drawing.Point(4, 22);
			this.tabPageParameters.Name = "tabPageParameters";
			this.tabPageParameters.Size = new System.Drawing.Size(682, 406);
			this.tabPageParameters.TabIndex = 2;
			this.tabPageParameters.Text = "Parameters";
			this.tabPageParameters.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanelParameters
			// 
			this.tableLayoutPanelParameters.ColumnCount = 1;
			this.tableLayoutPanelParameters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelParameters.Controls.Add(this.labelQueryData, 0, 0);
			this.tableLayoutPanelParameters.Controls.Add(this.dataGridViewQueryData, 0, 1);
			this.tableLayoutPanelParameters.Controls.Add(this.labelPostData, 0, 2);
			this.tableLayoutPanelParameters.Controls.Add(this.dataGridViewPostData, 0, 3);
			this.tableLayoutPanelParameters.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelParameters.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelParameters.Name = "tableLayoutPanelParameters";
			this.tableLayoutPanelParameters.RowCount = 4;
			this.tableLayoutPanelParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelParameters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelParameters.Size = new System.Drawing.Size(682, 406);
			this.tableLayoutPanelParameters.TabIndex = 1;
			// 
			// labelQueryData
			// 
			this.labelQueryData.AutoSize = true;
			this.labelQueryData.Location = new System.Drawing.Point(3, 0);
			this.labelQueryData.Name = "labelQueryData";
			this.labelQueryData.Size = new System.Drawing.Size(274, 13);
			this.labelQueryData.TabIndex = 0;
			this.labelQueryData.Text = "Query data (double click on combo to add custom value)";
			// 
			// dataGridViewQueryData
			// 
			this.dataGridViewQueryData.BackgroundColor = System.Drawing.Color.White;
			this.dataGridViewQueryData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewQueryData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnQueryKey,
            this.ColumnQueryValue});
			this.dataGridViewQueryData.Dock = System.Windows.Forms.DockStyle.Left;
			this.dataGridViewQueryData.Location = new System.Drawing.Point(3, 23);
			this.dataGridViewQueryData.Name = "dataGridViewQueryData";
			this.dataGridViewQueryData.Size = new System.Drawing.Size(620, 177);
			this.dataGridViewQueryData.TabIndex = 1;
			this.dataGridViewQueryData.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewQueryData_CellValidated);
			this.dataGridViewQueryData.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridViewQueryData_CellValidating);
			this.dataGridViewQueryData.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridViewQueryData_EditingControlShowing);
			// 
			// labelPostData
			// 
			this.labelPostData.AutoSize = true;
			this.labelPostData.Location = new System.Drawing.Point(3, 203);
			this.labelPostData.Name = "labelPostData";
			this.labelPostData.Size = new System.Drawing.Size(267, 13);
			this.labelPostData.TabIndex = 2;
			this.labelPostData.Text = "Post data (double click on combo to add custom value)";
			// 
			// dataGridViewPostData
			// 
			this.dataGridViewPostData.BackgroundColor = System.Drawing.Color.White;
			this.dataGridViewPostData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewPostData.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnPostKey,
            this.ColumnPostValue});
			this.dataGridViewPostData.Dock = System.Windows.Forms.DockStyle.Left;
			this.dataGridViewPostData.Location = new System.Drawing.Point(3, 226);
			this.dataGridViewPostData.Name = "dataGridViewPostData";
			this.dataGridViewPostData.Size = new System.Drawing.Size(620, 177);
			this.dataGridViewPostData.TabIndex = 3;
			this.dataGridViewPostData.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewPostData_CellValidated);
			this.dataGridViewPostData.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridViewPostData_CellValidating);
			this.dataGridViewPostData.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridViewPostData_EditingControlShowing);
			// 
			// tabPageRequest
			// 
			this.tabPageRequest.Controls.Add(this.tableLayoutPanelRequest);
			this.tabPageRequest.Location = new System.Drawing.Point(4, 22);
			this.tabPageRequest.Name = "tabPageRequest";
			this.tabPageRequest.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageRequest.Size = new System.Drawing.Size(682, 406);
			this.tabPageRequest.TabIndex = 0;
			this.tabPageRequest.Text = "Request";
			this.tabPageRequest.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanelRequest
			// 
			this.tableLayoutPanelRequest.ColumnCount = 1;
			this.tableLayoutPanelRequest.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelRequest.Controls.Add(this.labelHeadersRequest, 0, 0);
			this.tableLayoutPanelRequest.Controls.Add(this.dataGridViewHeadersRequest, 0, 1);
			this.tableLayoutPanelRequest.Controls.Add(this.labelBodyRequest, 0, 2);
			this.tableLayoutPanelRequest.Controls.Add(this.textBoxBodyRequest, 0, 3);
			this.tableLayoutPanelRequest.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelRequest.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanelRequest.Name = "tableLayoutPanelRequest";
			this.tableLayoutPanelRequest.RowCount = 4;
			this.tableLayoutPanelRequest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelRequest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.tableLayoutPanelRequest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelRequest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelRequest.Size = new System.Drawing.Size(676, 400);
			this.tableLayoutPanelRequest.TabIndex = 0;
			// 
			// labelHeadersRequest
			// 
			this.labelHeadersRequest.AutoSize = true;
			this.labelHeadersRequest.Location = new System.Drawing.Point(3, 0);
			this.labelHeadersRequest.Name = "labelHeadersRequest";
			this.labelHeadersRequest.Size = new System.Drawing.Size(47, 13);
			this.labelHeadersRequest.TabIndex = 0;
			this.labelHeadersRequest.Text = "Headers";
			// 
			// dataGridViewHeadersRequest
			// 
			this.dataGridViewHeadersRequest.BackgroundColor = System.Drawing.Color.White;
			this.dataGridViewHeadersRequest.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewHeadersRequest.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnKey,
            this.ColumnValue});
			this.dataGridViewHeadersRequest.Dock = System.Windows.Forms.DockStyle.Left;
			this.dataGridViewHeadersRequest.Location = new System.Drawing.Point(3, 23);
			this.dataGridViewHeadersRequest.Name = "dataGridViewHeadersRequest";
			this.dataGridViewHeadersRequest.ReadOnly = true;
			this.dataGridViewHeadersRequest.Size = new System.Drawing.Size(620, 94);
			this.dataGridViewHeadersRequest.TabIndex = 1;
			// 
			// labelBodyRequest
			// 
			this.labelBodyRequest.AutoSize = true;
			this.labelBodyRequest.Location = new System.Drawing.Point(3, 120);
			this.labelBodyRequest.Name = "labelBodyRequest";
			this.labelBodyRequest.Size = new System.Drawing.Size(31, 13);
			this.labelBodyRequest.TabIndex = 2;
			this.labelBodyRequest.Text = "Body";
			// 
			// textBoxBodyRequest
			// 
			this.textBoxBodyRequest.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxBodyRequest.Location = new System.Drawing.Point(3, 143);
			this.textBoxBodyRequest.Multiline = true;
			this.textBoxBodyRequest.Name = "textBoxBodyRequest";
			this.textBoxBodyRequest.ReadOnly = true;
			this.textBoxBodyRequest.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxBodyRequest.Size = new System.Drawing.Size(670, 254);
			this.textBoxBodyRequest.TabIndex = 3;
			// 
			// tabPageResponse
			// 
			this.tabPageResponse.Controls.Add(this.tableLayoutPanelResponse);
			this.tabPageResponse.Location = new System.Drawing.Point(4, 22);
			this.tabPageResponse.Name = "tabPageResponse";
			this.tabPageResponse.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageResponse.Size = new System.Drawing.Size(680, 406);
			this.tabPageResponse.TabIndex = 1;
			this.tabPageResponse.Text = "Response";
			this.tabPageResponse.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanelResponse
			// 
			this.tableLayoutPanelResponse.ColumnCount = 1;
			this.tableLayoutPanelResponse.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelResponse.Controls.Add(this.labelHeadersResponse, 0, 0);
			this.tableLayoutPanelResponse.Controls.Add(this.dataGridViewHeadersResponse, 0, 1);
			this.tableLayoutPanelResponse.Controls.Add(this.labelBodyResponse, 0, 2);
			this.tableLayoutPanelResponse.Controls.Add(this.textBoxBodyResponse, 0, 3);
			this.tableLayoutPanelResponse.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelResponse.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanelResponse.Name = "tableLayoutPanelResponse";
			this.tableLayoutPanelResponse.RowCount = 4;
			this.tableLayoutPanelResponse.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelResponse.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
			this.tableLayoutPanelResponse.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanelResponse.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelResponse.Size = new System.Drawing.Size(674, 400);
			this.tableLayoutPanelResponse.TabIndex = 1;
			// 
			// labelHeadersResponse
			// 
			this.labelHeadersResponse.AutoSize = true;
			this.labelHeadersResponse.Location = new System.Drawing.Point(3, 0);
			this.labelHeadersResponse.Name = "labelHeadersResponse";
			this.labelHeadersResponse.Size = new System.Drawing.Size(47, 13);
			this.labelHeadersResponse.TabIndex = 0;
			this.labelHeadersResponse.Text = "Headers";
			// 
			// dataGridViewHeadersResponse
			// 
			this.dataGridViewHeadersResponse.BackgroundColor = System.Drawing.Color.White;
			this.dataGridViewHeadersResponse.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewHeadersResponse.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnResponseKey,
            this.ColumnResponseValue});
			this.dataGridViewHeadersResponse.Dock = System.Windows.Forms.DockStyle.Left;
			this.dataGridViewHeadersResponse.Location = new System.Drawing.Point(3, 23);
			this.dataGridViewHeadersResponse.Name = "dataGridViewHeadersResponse";
			this.dataGridViewHeadersResponse.ReadOnly = true;
			this.dataGridViewHeadersResponse.Size = new System.Drawing.Size(668, 94);
			this.dataGridViewHeadersResponse.TabIndex = 1;
			// 
			// ColumnResponseKey
			// 
			this.ColumnResponseKey.HeaderText = "Key";
			this.ColumnResponseKey.Name = "ColumnResponseKey";
			this.ColumnResponseKey.ReadOnly = true;
			this.ColumnResponseKey.Width = 200;
			// 
			// ColumnResponseValue
			// 
			this.ColumnResponseValue.HeaderText = "Value";
			this.ColumnResponseValue.Name = "ColumnResponseValue";
			this.ColumnResponseValue.ReadOnly = true;
			this.ColumnResponseValue.Width = 400;
			// 
			// labelBodyResponse
			// 
			this.labelBodyResponse.AutoSize = true;
			this.labelBodyResponse.Location = new System.Drawing.Point(3, 120);
			this.labelBodyResponse.Name = "labelBodyResponse";
			this.labelBodyResponse.Size = new System.Drawing.Size(31, 13);
			this.labelBodyResponse.TabIndex = 2;
			this.labelBodyResponse.Text = "Body";
			// 
			// textBoxBodyResponse
			// 
			this.textBoxBodyResponse.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxBodyResponse.Location = new System.Drawing.Point(3, 143);
			this.textBoxBodyResponse.Multiline = true;
			this.textBoxBodyResponse.Name = "textBoxBodyResponse";
			this.textBoxBodyResponse.ReadOnly = true;
			this.textBoxBodyResponse.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxBodyResponse.Size = new System.Drawing.Size(668, 254);
			this.textBoxBodyResponse.TabIndex = 3;
			// 
			// ColumnQueryKey
			// 
			this.ColumnQueryKey.HeaderText = "Key";
			this.ColumnQueryKey.Name = "ColumnQueryKey";
			this.ColumnQueryKey.Width = 150;
			// 
			// ColumnQueryValue
			// 
			this.ColumnQueryValue.HeaderText = "Value";
			this.ColumnQueryValue.Name = "ColumnQueryValue";
			this.ColumnQueryValue.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.ColumnQueryValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.ColumnQueryValue.Width = 350;
			// 
			// ColumnPostKey
			// 
			this.ColumnPostKey.HeaderText = "Key";
			this.ColumnPostKey.Name = "ColumnPostKey";
			this.ColumnPostKey.ReadOnly = true;
			this.ColumnPostKey.Width = 150;
			// 
			// ColumnPostValue
			// 
			this.ColumnPostValue.HeaderText = "Value";
			this.ColumnPostValue.Name = "ColumnPostValue";
			this.ColumnPostValue.Width = 350;
			// 
			// ColumnKey
			// 
			this.ColumnKey.HeaderText = "Key";
			this.ColumnKey.Name = "ColumnKey";
			this.ColumnKey.ReadOnly = true;
			this.ColumnKey.Width = 150;
			// 
			// ColumnValue
			// 
			this.ColumnValue.HeaderText = "Value";
			this.ColumnValue.Name = "ColumnValue";
			this.ColumnValue.ReadOnly = true;
			this.ColumnValue.Width = 350;
			// 
			// RecordDescription
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControlRecordDescription);
			this.Name = "RecordDescription";
			this.Padding = new System.Windows.Forms.Padding(5, 15, 5, 15);
			this.Size = new System.Drawing.Size(700, 462);
			this.tabControlRecordDescription.ResumeLayout(false);
			this.tabPageParameters.ResumeLayout(false);
			this.tableLayoutPanelParameters.ResumeLayout(false);
			this.tableLayoutPanelParameters.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewQueryData)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewPostData)).EndInit();
			this.tabPageRequest.ResumeLayout(false);
			this.tableLayoutPanelRequest.ResumeLayout(false);
			this.tableLayoutPanelRequest.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewHeadersRequest)).EndInit();
			this.tabPageResponse.ResumeLayout(false);
			this.tableLayoutPanelResponse.ResumeLayout(false);
			this.tableLayoutPanelResponse.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewHeadersResponse)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
