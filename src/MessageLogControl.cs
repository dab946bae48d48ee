/*
 * A Windows Forms control, plugged in as an IMyModule, that searches the SMS send log, shows the
 * matching rows in a grid with a text summary, re-sends the ticked messages and exports the rows
 * to Excel. On Load it binds an empty table with the query's column names and fills the SMS type
 * list. The query button builds SQL from whichever filter fields are filled, binds the resulting
 * DataTable, captions its columns and computes the totals. Resend and export both read that same
 * bound DataTable from the grid's DataSource. MyApplication must be set before Load, because all
 * data access goes through it.
 */
namespace Dorvitec.Sms.Forms {
    using System;
    using System.Text;
    using System.Data;
    using System.Drawing;
    using System.ComponentModel;
    using Dorvitec.TInterface;
    using Dorvitec.Sms.Utils;
    using Dorvitec.Sms.Settings;
    using Dorvitec.TIDataAccess;
    using System.Windows.Forms;
    using Dorvitec.TCommons;
    using System.IO;

    public class MessageLogControl : UserControl, IMyModule {

        public const string GUID = "9EDBFE2AD36847DBA1D51B646AA1E5AC";

        private ToolStrip toolStrip1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuFromGeneric;
        private ImageList imageList1;
        private ToolStripButton btnQuery;
        private Panel panelHeader;
        private Label label3;
        private TextBox txtTel;
        private Label label1;
        private TextBox txtOperator;
        private Label label2;
        private TextBox txtVip;
        private Label label4;
        private TextBox txtVipName;
        private Label label5;
        private TextBox txtMessage;
        private Label label6;
        private DateTimePicker beginDate;
        private DateTimePicker endDate;
        private Label label7;
        private Label label8;
        private TextBox txtStatus;
        private Label label9;
        private ComboBox cbSmsType;
        private SplitContainer splitContainer1;
        private DataGridView dataGridView1;
        private TextBox txtSummary;
        private ToolStripButton btnResend;
        private GroupBox groupBox1;
        private CheckBox cbError;
        private CheckBox cbSuccessed;
        private ToolStripButton btnExport;
        private Label label10;
        private TextBox txtCustomer;

        private IContainer components = null;
        
        /// <summary>
        /// Backing field for MyApplication, set by the host; its DataAccess and User feed every
        /// query, resend and log write.
        /// </summary>
        private IMyApplication application;
        
        #region IMyModule 成员
        public IMyApplication MyApplication {
            get { return application; }
            set { application = value; }
        }
        #endregion

        /// <summary>
        /// The handlers are attached after InitializeComponent because dataGridView1 only exists
        /// once that call has built the controls.
        /// </summary>
        public MessageLogControl() {
            InitializeComponent();
            dataGridView1.RowPostPaint += new DataGridViewRowPostPaintEventHandler(dataGridView1_RowPostPaint);
            Load+=new EventHandler(MessageLog_Load);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. cbError starts checked and cbSuccessed unchecked, so a first query with
        /// no other input lists only failed sends. Both date pickers start unchecked, so there is
        /// no date limit until the user ticks one.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageLogControl));
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            this.toolStrip1 = new ToolStrip();
            this.btnQuery = new ToolStripButton();
            this.btnResend = new ToolStripButton();
            this.btnExport = new ToolStripButton();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.menuFromGeneric = new ToolStripMenuItem();
            this.imageList1 = new ImageList(this.components);
            this.panelHeader = new Panel();
            this.groupBox1 = new GroupBox();
            this.cbError = new CheckBox();
            this.cbSuccessed = new CheckBox();
            this.cbSmsType = new ComboBox();
            this.endDate = new DateTimePicker();
            this.beginDate = new DateTimePicker();
            this.label9 = new Label();
            this.label8 = new Label();
            this.label5 = new Label();
            this.label7 = new Label();
            this.label6 = new Label();
            this.label4 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.label3 = new Label();
            this.txtStatus = new TextBox();
            this.txtMessage = new TextBox();
            this.txtVipName = new TextBox();
            this.txtVip = new TextBox();
            this.txtOperator = new TextBox();
            this.txtTel = new TextBox();
            this.splitContainer1 = new SplitContainer();
            this.dataGridView1 = new DataGridView();
            this.txtSummary = new TextBox();
            this.label10 = new Label();
            this.txtCustomer = new TextBox();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = Color.Transparent;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.btnQuery,
            this.btnResend,
            this.btnExport});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = ToolStripRenderMode.System;
            this.toolStrip1.Size = new Size(641, 25);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnQuery
            // 
            this.btnQuery.Image = ((Image)(resources.GetObject("btnQuery.Image")));
            this.btnQuery.ImageTransparentColor = Color.Magenta;
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new Size(76, 22);
            this.btnQuery.Text = "执行查询";
            this.btnQuery.Click += new EventHandler(this.btnQuery_Click);
            // 
            // btnResend
            // 
            this.btnResend.Image = ((Image)(resources.GetObject("btnResend.Image")));
            this.btnResend.ImageTransparentColor = Color.Magenta;
            this.btnResend.Name = "btnResend";
            this.btnResend.Size = new Size(100, 22);
            this.btnResend.Text = "重新发送短信";
            this.btnResend.Click += new EventHandler(this.btnResend_Click);
            // 
            // btnExport
            // 
            this.btnExport.Image = ((Image)(resources.GetObject("btnExport.Image")));
            this.btnExport.ImageTransparentColor = Color.Magenta;
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(52, 22);
            this.btnExport.Text = "导出";
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.menuFromGeneric});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(137, 26);
            // 
            // menuFromGeneric
            // 
            this.menuFromGeneric.AutoToolTip = true;
            this.menuFromGeneric.Name = "menuFromGeneric";
            this.menuFromGeneric.Size = new Size(136, 22);
            this.menuFromGeneric.Text = "普通通讯录";
            this.menuFromGeneric.ToolTipText = "从普通通讯录中读取信息";
            this.menuFromGeneric.Visible = false;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "001.ICO");
            // 
            // panelHeader
            // 
            this.panelHeader.BackColor = Color.WhiteSmoke;
            this.panelHeader.Controls.Add(this.label10);
            this.panelHeader.Controls.Add(this.txtCustomer);
            this.panelHeader.Controls.Add(this.groupBox1);
            this.panelHeader.Controls.Add(this.cbSmsType);
            this.panelHeader.Controls.Add(this.endDate);
            this.panelHeader.Controls.Add(this.beginDate);
            this.panelHeader.Controls.Add(this.label9);
            this.panelHeader.Controls.Add(this.label8);
            this.panelHeader.Controls.Add(this.label5);
            this.panelHeader.Controls.Add(this.label7);
            this.panelHeader.Controls.Add(this.label6);
            this.panelHeader.Controls.Add(this.label4);
            this.panelHeader.Controls.Add(this.label2);
            this.panelHeader.Controls.Add(this.label1);
            this.panelHeader.Controls.Add(this.label3);
            this.panelHeader.Controls.Add(this.txtStatus);
            this.panelHeader.Controls.Add(this.txtMessage);
            this.panelHeader.Controls.Add(this.txtVipName);
            this.panelHeader.Controls.Add(this.txtVip);
            this.panelHeader.Controls.Add(this.txtOperator);
            this.panelHeader.Controls.Add(this.txtTel);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 25);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(641, 125);
            this.panelHeader.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = Color.Transparent;
            this.groupBox1.BackgroundImageLayout = ImageLayout.None;
            this.groupBox1.Controls.Add(this.cbError);
            this.groupBox1.Controls.Add(this.cbSuccessed);
            this.groupBox1.Location = new Point(335, 2);
            this.groupBox1.Margin = new Padding(0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(0);
            this.groupBox1.Size = new Size(297, 31);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            // 
            // cbError
            // 
            this.cbError.AutoSize = true;
            this.cbError.Checked = true;
            this.cbError.CheckState = CheckState.Checked;
            this.cbError.Location = new Point(93, 11);
            this.cbError.Name = "cbError";
            this.cbError.Size = new Size(72, 16);
            this.cbError.TabIndex = 0;
            this.cbError.Text = "发送失败";
            this.cbError.UseVisualStyleBackColor = true;
            // 
            // cbSuccessed
            // 
            this.cbSuccessed.AutoSize = true;
            this.cbSuccessed.Location = new Point(15, 11);
            this.cbSuccessed.Name = "cbSuccessed";
            this.cbSuccessed.Size = new Size(72, 16);
            this.cbSuccessed.TabIndex = 0;
            this.cbSuccessed.Text = "发送成功";
            this.cbSuccessed.UseVisualStyleBackColor = true;
            // 
            // cbSmsType
            // 
            this.cbSmsType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSmsType.FormattingEnabled = true;
            this.cbSmsType.Location = new Point(226, 66);
            this.cbSmsType.Name = "cbSmsType";
            this.cbSmsType.Size = new Size(100, 20);
            this.cbSmsType.TabIndex = 8;
            // 
            // endDate
            // 
            this.endDate.Checked = false;
            this.endDate.CustomFormat = "yyyy-MM-dd";
            this.endDate.Format = DateTimePickerFormat.Custom;
            this.endDate.Location = new Point(530, 38);
            this.endDate.Name = "endDate";
            this.endDate.ShowCheckBox = true;
            this.endDate.Size = new Size(99, 21);
            this.endDate.TabIndex = 5;
            // 
            // beginDate
            // 
            this.beginDate.Checked = false;
            this.beginDate.CustomFormat = "yyyy-MM-dd";
            this.beginDate.Format = DateTimePickerFormat.Custom;
            this.beginDate.Location = new Point(395, 38);
            this.beginDate.Name = "beginDate";
            this.beginDate.ShowCheckBox = true;
            this.beginDate.Size = new Size(99, 21);
            this.beginDate.TabIndex = 4;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(167, 70);
            this.label9.Name = "label9";
            this.label9.Size = new Size(59, 12);
            this.label9.TabIndex = 7;
            this.label9.Text = "短信类型:";
            this.label9.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(6, 70);
            this.label8.Name = "label8";
            this.label8.Size = new Size(59, 12);
            this.label8.TabIndex = 7;
            this.label8.Text = "状态信息:";
            this.label8.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(6, 96);
            this.label5.Name = "label5";
            this.label5.Size = new Size(59, 12);
            this.label5.TabIndex = 7;
            this.label5.Text = "信息内容:";
            this.label5.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(503, 43);
            this.label7.Name = "label7";
            this.label7.Size = new Size(17, 12);
            this.label7.TabIndex = 7;
            this.label7.Text = "至";
            this.label7.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(333, 43);
            this.label6.Name = "label6";
            this.label6.Size = new Size(59, 12);
            this.label6.TabIndex = 7;
            this.label6.Text = "发送时间:";
            this.label6.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(173, 43);
            this.label4.Name = "label4";
            this.label4.Size = new Size(53, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "VIP姓名:";
            this.label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 43);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "VIP卡号:";
            this.label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(179, 15);
            this.label1.Name = "label1";
            this.label1.Size = new Size(47, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "操作员:";
            this.label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 15);
            this.label3.Name = "label3";
            this.label3.Size = new Size(59, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "手机号码:";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtStatus
            // 
            this.txtStatus.Location = new Point(65, 66);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.Size = new Size(100, 21);
            this.txtStatus.TabIndex = 7;
            // 
            // txtMessage
            // 
            this.txtMessage.Location = new Point(65, 92);
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.Size = new Size(564, 21);
            this.txtMessage.TabIndex = 6;
            // 
            // txtVipName
            // 
            this.txtVipName.Location = new Point(226, 39);
            this.txtVipName.Name = "txtVipName";
            this.txtVipName.Size = new Size(100, 21);
            this.txtVipName.TabIndex = 3;
            // 
            // txtVip
            // 
            this.txtVip.Location = new Point(65, 39);
            this.txtVip.Name = "txtVip";
            this.txtVip.Size = new Size(100, 21);
            this.txtVip.TabIndex = 2;
            // 
            // txtOperator
            // 
            this.txtOperator.Location = new Point(226, 11);
            this.txtOperator.Name = "txtOperator";
            this.txtOperator.Size = new Size(100, 21);
            this.txtOperator.TabIndex = 1;
            // 
            // txtTel
            // 
            this.txtTel.Location = new Point(65, 12);
            this.txtTel.Name = "txtTel";
            this.txtTel.Size = new Size(100, 21);
            this.txtTel.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 150);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView1);
            this.splitContainer1.Panel2.Controls.Add(this.txtSummary);
            this.splitContainer1.Size = new Size(641, 291);
            this.splitContainer1.SplitterDistance = 239;
            this.splitContainer1.TabIndex = 2;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = Color.WhiteSmoke;
            this.dataGridView1.BorderStyle = BorderStyle.Fixed3D;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = Color.WhiteSmoke;
            headerStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(641, 239);
            this.dataGridView1.TabIndex = 3;
            // 
            // txtSummary
            // 
            this.txtSummary.Dock = DockStyle.Fill;
            this.txtSummary.Location = new Point(0, 0);
            this.txtSummary.Multiline = true;
            this.txtSummary.Name = "txtSummary";
            this.txtSummary.ReadOnly = true;
            this.txtSummary.Size = new Size(641, 48);
            this.txtSummary.TabIndex = 0;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(333, 70);
            this.label10.Name = "label10";
            this.label10.Size = new Size(59, 12);
            this.label10.TabIndex = 11;
            this.label10.Text = "发卡店铺:";
            this.label10.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtCustomer
            // 
            this.txtCustomer.Location = new Point(395, 66);
            this.txtCustomer.Name = "txtCustomer";
            this.txtCustomer.Size = new Size(100, 21);
            this.txtCustomer.TabIndex = 10;
            // 
            // MessageLogControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.WhiteSmoke;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panelHeader);
            this.Controls.Add(this.toolStrip1);
            this.Name = "MessageLogControl";
            this.Size = new Size(641, 441);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void MessageLog_Load(object sender, EventArgs e) {
            InitGridView();
            InitSmsType();
        }
        /// <summary>
        /// Reaches the DataRow behind the painted grid row, which works only while the DataSource
        /// is a DataTable. Any Succeed text other than 成功, including the 失败 the query produces for
        /// NULL, paints the row pink with red text.
        /// </summary>
        private void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e) {
            DataRow dr = ((DataRowView)dataGridView1.Rows[e.RowIndex].DataBoundItem).Row;
            if (!dr["Succeed"].Equals("成功")) {
                dataGridView1.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.Pink;
                dataGridView1.Rows[e.RowIndex].DefaultCellStyle.ForeColor = Color.Red;
            }
        }

        private void btnQuery_Click(object sender, EventArgs e) {
            try {
                IDataAccess da = MyApplication.DataAccess;
                StringBuilder sb = new StringBuilder();
                // Every row starts with Checked = 1, so all results are pre-selected for resend.
                // ResendSucceed and ResendStatus are empty VARCHAR(50) placeholders that
                // SendMessage fills in later. Succeed becomes the text 成功 or 失败, the values
                // RowPostPaint and the summary compare against.
                sb.AppendLine("SELECT CAST(1 AS BIT) Checked,a.Vip,a.VipName,ct.Customer_ID CustomerId,ct.Abbrev CustomerName,a.SmsType,a.Tel,a.Operator,a.OccurTime,a.MsgContent, a.Customer_ID SendCustID, sendcust.Abbrev SendCustAbbrev ,CASE WHEN a.Succeed=1 THEN '成功' ELSE '失败' END Succeed,a.[Status],CAST('' AS VARCHAR(50)) ResendSucceed,CAST('' AS VARCHAR(50)) ResendStatus");
                // Billed parts count as one part per started 70 characters: 70 chars gives 1,
                // 71 gives 2, 140 gives 2. NVARCHAR cast makes LEN count characters rather
                // than bytes.
                sb.AppendLine(",(LEN(CAST(a.MsgContent AS NVARCHAR(MAX)))-1)/70+1 FactCount");
                // ct is the store that issued the VIP card, found through CustomerVip. sendcust is
                // the store stored on the log row itself. The LEFT JOINs keep log rows that have
                // no matching VIP, leaving the store columns NULL.
                sb.AppendLine("FROM Sms_Log a");
                sb.AppendLine("LEFT JOIN CustomerVip v ON a.Vip=v.Vip");
                sb.AppendLine("LEFT JOIN Customer ct ON v.Customer_ID=ct.Customer_ID");
                sb.AppendLine("LEFT JOIN Customer sendcust ON a.Customer_ID = sendcust.Customer_ID");
                // 1=1 lets every later condition begin with AND, whichever filters are present.
                sb.AppendLine("WHERE 1=1");

                // The account condition is always applied, so only this SMS account's log rows are
                // returned.
                sb.AppendLine("AND a.[Account] = @Account");

                // Each filled text box adds a substring match. The typed text reaches SQL only as
                // a parameter value, but % or _ inside it still act as LIKE wildcards.
                if (!string.IsNullOrEmpty(txtVip.Text)) {
                    sb.AppendLine("AND a.Vip LIKE '%'+@Vip+'%'");
                }
                if (!string.IsNullOrEmpty(txtVipName.Text)) {
                    sb.AppendLine("AND a.VipName LIKE '%'+@VipName+'%'");
                }
                if (!string.IsNullOrEmpty(txtCustomer.Text)) {
                    // This filters on the issuing store (ct), not on the store that sent the
                    // message.
                    sb.AppendLine("AND ct.Customer_ID LIKE '%'+@CustomerId+'%'");
                }
                if (!string.IsNullOrEmpty(txtTel.Text)) {
                    sb.AppendLine("AND a.Tel LIKE '%'+@Tel+'%'");
                }
                if (!string.IsNullOrEmpty(txtOperator.Text)) {
                    sb.AppendLine("AND a.Operator LIKE '%'+@Operator+'%'");
                }
                if (!string.IsNullOrEmpty(txtMessage.Text)) {
                    sb.AppendLine("AND a.MsgContent LIKE '%'+@MsgContent+'%'");
                }
                if (!string.IsNullOrEmpty(txtStatus.Text)) {
                    sb.AppendLine("AND a.[Status] LIKE '%'+@Status+'%'");
                }
                // Only one box checked adds that single condition. Both checked, or neither
                // checked, adds nothing, so both cases return successes and failures alike.
                if (!(cbSuccessed.Checked && cbError.Checked)) {
                    if (cbSuccessed.Checked) {
                        sb.AppendLine( "AND a.Succeed=1");
                    }
                    if (cbError.Checked) {
                        // ISNULL makes a NULL Succeed count as a failure, matching the CASE in the
                        // select list.
                        sb.AppendLine("AND ISNULL(a.Succeed,0)=0");
                    }
                }
                // DATEDIFF in DAY counts day boundaries. A message sent late in the evening of the
                // end day still passes, and one sent early on the begin day is included.
                if (beginDate.Checked) {
                    sb.AppendLine("AND DATEDIFF(DAY,@BeginDate,a.OccurTime)>=0");
                }
                if (endDate.Checked) {
                    sb.AppendLine("AND DATEDIFF(DAY,@EndDate,a.OccurTime)<=0");
                }
                // The empty list entry means no type filter. The <空> entry selects rows whose
                // SmsType is NULL or empty. Any other entry must match exactly.
                if (!string.IsNullOrEmpty(cbSmsType.Text)) {
                    if (cbSmsType.Text == "<空>") {
                        sb.AppendLine("AND ISNULL(a.[SmsType],'')=''");
                    } else {
                        sb.AppendLine("AND a.[SmsType] =@SmsType");
                    }
                }
                sb.AppendLine("ORDER BY a.Vip,a.SmsType,a.OccurTime");
                DataAccessStruct.CommandStruct comm = new DataAccessStruct.CommandStruct();
                comm.CommandText = sb.ToString();
                comm.CommandType = CommandType.Text;
                // All eleven parameters are always created and filled, whether or not the WHERE
                // clause uses them.
                comm.Parameters = new IDataParameter[11];
                comm.Parameters[0] = da.AddParameter("@Vip", DataAccessStruct.DataType.VarChar);
                comm.Parameters[0].Value = txtVip.Text;
                comm.Parameters[1] = da.AddParameter("@VipName", DataAccessStruct.DataType.VarChar);
                comm.Parameters[1].Value = txtVipName.Text;
                comm.Parameters[2] = da.AddParameter("@Tel", DataAccessStruct.DataType.VarChar);
                comm.Parameters[2].Value = txtTel.Text;
                comm.Parameters[3] = da.AddParameter("@Operator", DataAccessStruct.DataType.VarChar);
                comm.Parameters[3].Value = txtOperator.Text;
                comm.Parameters[4] = da.AddParameter("@MsgContent", DataAccessStruct.DataType.VarChar);
                comm.Parameters[4].Value = txtMessage.Text;
                comm.Parameters[5] = da.AddParameter("@Status", DataAccessStruct.DataType.VarChar);
                comm.Parameters[5].Value = txtStatus.Text;
                comm.Parameters[6] = da.AddParameter("@BeginDate", DataAccessStruct.DataType.TDateTime);
                // Dates are sent as yyyy-MM-dd text, which drops the picker's time of day. A value
                // is read even when the picker is unchecked.
                comm.Parameters[6].Value = beginDate.Value.ToString("yyyy-MM-dd");
                comm.Parameters[7] = da.AddParameter("@EndDate", DataAccessStruct.DataType.TDateTime);
                comm.Parameters[7].Value = endDate.Value.ToString("yyyy-MM-dd");
                comm.Parameters[8] = da.AddParameter("@SmsType", DataAccessStruct.DataType.VarChar);
                comm.Parameters[8].Value = cbSmsType.Text;
                comm.Parameters[9] = da.AddParameter("@Account", DataAccessStruct.DataType.VarChar);
                comm.Parameters[9].Value = AccountSettings.SmsAccount;
                comm.Parameters[10] = da.AddParameter("@CustomerId", DataAccessStruct.DataType.VarChar);
                comm.Parameters[10].Value = txtCustomer.Text;
                DataTable dt = da.ExecuteQueryDataTable(comm);
                // Binding a new table regenerates the grid columns, so localeGridView has to run
                // again to restore the captions and the Checked column width.
                dataGridView1.DataSource = dt;
                localeGridView();
                int succeedCount = 0;
                // Both totals count only 成功 rows. On an empty table Compute yields DBNull, whose
                // text fails TryParse, so the count stays 0.
                object obj = dt.Compute("COUNT(Succeed)", "Succeed='成功'");
                if (obj != null)
                    int.TryParse(obj.ToString(), out succeedCount);
                int factCount = 0;
                obj = dt.Compute("SUM(FactCount)", "Succeed='成功'");
                if (obj != null)
                    int.TryParse(obj.ToString(), out factCount);
                sb.Length = 0;
                // Example: 3 rows with 2 successes gives 1 failure and a rate of 2/3*100 formatted
                // "0.##", which is 66.67%. With no rows the rate prints as a bare 0 with no
                // percent sign.
                sb.AppendFormat("共查询到{0}条信息,其中发送成功信息为{1}条,发送失败信息为{2}条.实际扣款(每条70字)为{3}条.发送成功率{4}."
                    , dt.Rows.Count, succeedCount, dt.Rows.Count - succeedCount, factCount, dt.Rows.Count == 0 ? "0" : ((double)succeedCount / (double)dt.Rows.Count * 100).ToString("0.##") + "%");

                txtSummary.Text = sb.ToString();
            } catch (Exception ex) {
                // A failed query leaves the previous grid contents and summary as they were.
                MessageBox.Show(ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void btnResend_Click(object sender, EventArgs e) {
            // Before any query this is the empty table from InitGridView, so Select finds nothing
            // and the method returns before asking.
            DataTable dt = (DataTable)dataGridView1.DataSource;
            // Checked is the grid's editable check column, so this picks the rows the user left
            // ticked.
            DataRow[] rows = dt.Select("Checked=1");
            if (rows.Length <= 0) return;
            if (DialogResult.Yes != MessageBox.Show("是否要对选中的记录进行重新发送短信?", "提示信息", MessageBoxButtons.YesNo, MessageBoxIcon.Question)) return;
            try {
                SendMessage(rows);
            } catch (Exception ex) {
                MessageBox.Show(ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// One ISms client is built from the stored account settings and reused for every row. A
        /// send error is recorded against its row and the loop moves on. An exception from building
        /// the client or from writing the log is not caught here; it reaches btnResend_Click and
        /// stops the remaining rows.
        /// </summary>
        private void SendMessage(DataRow[] drs) {
            string account = AccountSettings.SmsAccount;
            string password = TSecurity.Decode(AccountSettings.SmsPassword);
            int provider_id = AccountSettings.SmsProviderID;
            ISms sms = Utils.NewSms(MyApplication.DataAccess, provider_id, account, password, true);
            foreach (DataRow dr in drs) {
                // The lower-case "tel" still finds the Tel column, because DataRow name lookup
                // falls back to a case-insensitive match.
                string tel = dr["tel"].ToString();
                string msgContent = dr["MsgContent"].ToString();
                string errMessage = string.Empty;
                try {
                    sms.SendMessage(tel, msgContent, "");
                } catch (Exception ex) {
                    errMessage = ex.Message;
                }
                // Writing into the bound row updates the grid at once. The original Succeed value
                // is left unchanged, so the row colouring still reflects the first send.
                dr["ResendSucceed"] = string.IsNullOrEmpty(errMessage) ? "成功" : "失败";
                dr["ResendStatus"] = string.IsNullOrEmpty(errMessage) ? "发送成功" : errMessage;
                // Each resend attempt writes a new log record, with succeed true only when no
                // exception was caught.
                SmsLog log = new SmsLog();
                log.user = MyApplication.User;
                log.tel = tel;
                log.vip = Utils.ParseString(dr["vip"]);
                log.vipName = Utils.ParseString(dr["VipName"]);
                log.msg = msgContent;
                log.succeed = string.IsNullOrEmpty(errMessage);
                log.smsType = Utils.ParseString(dr["SmsType"]);
                log.account = account;
                log.status = dr["ResendStatus"].ToString();
                SmsLog.WriteMsgLog(MyApplication.DataAccess, log);
            }

            // Shown once, after every selected row has been attempted.
            MessageBox.Show("短信发送完毕!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }


        /// <summary>
        /// The whole UNION is sorted, so the empty entry comes first and stays the default "no
        /// filter" choice.
        /// </summary>
        private void InitSmsType() {
            try {
                IDataAccess da = MyApplication.DataAccess;
                DataTable dt = da.ExecuteQueryDataTable("SELECT CAST('' AS VARCHAR(50)) SmsType UNION ALL SELECT '<空>' SmsType UNION ALL SELECT SmsType FROM DictSmsType ORDER BY SmsType");
                cbSmsType.DataSource = dt;
                cbSmsType.DisplayMember = "SmsType";
            } catch (Exception ex) {
                MessageBox.Show(ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// Creates the same column names the query returns, so captions can be applied before the
        /// first search. Resend and export also expect these names.
        /// </summary>
        private void InitGridView() {
            DataTable dt = new DataTable();
            dt.Columns.Add("Checked", typeof(bool));
            dt.Columns.Add("Vip", typeof(string));
            dt.Columns.Add("VipName", typeof(string));
            dt.Columns.Add("CustomerId", typeof(string));
            dt.Columns.Add("CustomerName", typeof(string));
            dt.Columns.Add("SmsType", typeof(string));
            dt.Columns.Add("Tel", typeof(string));
            dt.Columns.Add("Operator", typeof(string));
            dt.Columns.Add("OccurTime", typeof(string));
            dt.Columns.Add("MsgContent", typeof(string));
            dt.Columns.Add("SendCustID", typeof(string));
            dt.Columns.Add("SendCustAbbrev", typeof(string));
            dt.Columns.Add("Succeed", typeof(string));
            dt.Columns.Add("Status", typeof(string));
            dt.Columns.Add("ResendSucceed", typeof(string));
            dt.Columns.Add("ResendStatus", typeof(string));
            dt.Columns.Add("FactCount", typeof(string));

            dataGridView1.DataSource = dt;
            localeGridView();
        }
        /// <summary>
        /// Columns are captioned only when present, so this works for both the empty startup table
        /// and query results. Checked gets a blank caption and a 30-pixel width.
        /// </summary>
        private void localeGridView() {
            if (dataGridView1.Columns.Count >= 1){
                if (dataGridView1.Columns.Contains("Checked")) {
                    DataGridViewColumn dc = dataGridView1.Columns["Checked"];
                    dc.Width = 30;
                    dc.ReadOnly = false;
                    dc.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    dc.HeaderText = "";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("Vip")) {
                    DataGridViewColumn dc = dataGridView1.Columns["Vip"];
                    dc.HeaderText = "VIP编号";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("VipName")) {
                    DataGridViewColumn dc = dataGridView1.Columns["VipName"];
                    dc.HeaderText = "VIP姓名";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("CustomerId")) {
                    DataGridViewColumn dc = dataGridView1.Columns["CustomerId"];
                    dc.HeaderText = "发卡店铺";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("CustomerName")) {
                    DataGridViewColumn dc = dataGridView1.Columns["CustomerName"];
                    dc.HeaderText = "店铺简称";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("Tel")) {
                    DataGridViewColumn dc = dataGridView1.Columns["Tel"];
                    dc.HeaderText = "手机号码";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("Operator")) {
                    DataGridViewColumn dc = dataGridView1.Columns["Operator"];
                    dc.HeaderText = "操作员";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("OccurTime")) {
                    DataGridViewColumn dc = dataGridView1.Columns["OccurTime"];
                    dc.HeaderText = "发送时间";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("MsgContent")) {
                    DataGridViewColumn dc = dataGridView1.Columns["MsgContent"];
                    dc.HeaderText = "信息内容";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("SendCustID")) {
                    DataGridViewColumn dc = dataGridView1.Columns["SendCustID"];
                    dc.HeaderText = "发送店铺编号";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("SendCustAbbrev")) {
                    DataGridViewColumn dc = dataGridView1.Columns["SendCustAbbrev"];
                    dc.HeaderText = "发送店铺简称";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("Succeed")) {
                    DataGridViewColumn dc = dataGridView1.Columns["Succeed"];
                    dc.HeaderText = "发送状态";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("Status")) {
                    DataGridViewColumn dc = dataGridView1.Columns["Status"];
                    dc.HeaderText = "状态信息";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("SmsType")) {
                    DataGridViewColumn dc = dataGridView1.Columns["SmsType"];
                    dc.HeaderText = "短信类型";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("ResendSucceed")) {
                    DataGridViewColumn dc = dataGridView1.Columns["ResendSucceed"];
                    dc.HeaderText = "重新发送状态";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("ResendStatus")) {
                    DataGridViewColumn dc = dataGridView1.Columns["ResendStatus"];
                    dc.HeaderText = "重新发送状态信息";
                    dc.ReadOnly = false;
                }
                if (dataGridView1.Columns.Contains("FactCount")) {
                    DataGridViewColumn dc = dataGridView1.Columns["FactCount"];
                    dc.HeaderText = "扣款条数(每条70个字)";
                    dc.ReadOnly = false;
                }
            }
        }

        private void btnExport_Click(object sender, EventArgs e) {
            ExportData exporter = new ExportData();
            exporter.ExportType = ExportData.enumExportType.ExportExcel;
            // The copy is renamed and trimmed so that the grid's own table, which the captions and
            // resend depend on, keeps its column names. Each rename throws if its column is
            // missing.
            DataTable toExportDt = ((DataTable)dataGridView1.DataSource).Copy();
            toExportDt.Columns.Remove("Checked");
            toExportDt.Columns["Vip"].ColumnName = "Vip编号";
            toExportDt.Columns["VipName"].ColumnName = "Vip姓名";
            toExportDt.Columns["CustomerId"].ColumnName = "发卡店铺";
            toExportDt.Columns["CustomerName"].ColumnName = "店铺简称";
            toExportDt.Columns["SmsType"].ColumnName = "短信类型";
            toExportDt.Columns["Tel"].ColumnName = "手机号码";
            toExportDt.Columns["Operator"].ColumnName = "操作员";
            toExportDt.Columns["OccurTime"].ColumnName = "发送时间";
            toExportDt.Columns["MsgContent"].ColumnName = "信息内容";
            toExportDt.Columns["SendCustID"].ColumnName = "发送店铺编号";
            toExportDt.Columns["SendCustAbbrev"].ColumnName = "发送店铺简称";
            toExportDt.Columns["Succeed"].ColumnName = "发送状态";
            toExportDt.Columns["Status"].ColumnName = "状态信息";
            toExportDt.Columns["ResendSucceed"].ColumnName = "重新发送发送状态";
            toExportDt.Columns["ResendStatus"].ColumnName = "重新发送状态信息";
            toExportDt.Columns["FactCount"].ColumnName = "扣款条数_每条70个字";

            exporter.DataSource = toExportDt;

            SaveFileDialog SaveFileDialog = new SaveFileDialog();
            SaveFileDialog.Filter = "Excel文件(*.xls)|*.xls|所有文件(*.*)|*.*";
            SaveFileDialog.DefaultExt = "XLS";
            if (SaveFileDialog.ShowDialog() == DialogResult.OK) {
                // An existing file is deleted first, so the export writes to a fresh file.
                if (File.Exists(SaveFileDialog.FileName)) {
                    File.Delete(SaveFileDialog.FileName);
                }
                exporter.Export(SaveFileDialog.FileName);
                MessageBox.Show("导出成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
