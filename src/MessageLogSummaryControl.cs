/*
 * Shows statistics for sent SMS messages as a WinForms user control with two grids. On load, each
 * grid is bound to an empty table with translated headers. Clicking the query button does three
 * things in turn. First, it asks the SMS provider for account data and fills the one-row balance
 * grid. Next, it runs a filtered, grouped query over the send log into the detail grid. Last, it
 * totals that result into a text summary. The header-translation methods find columns by name, so
 * the SQL aliases, the columns added in the Init methods and the header code must all agree.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Dorvitec.Sms.Forms {
    /// <summary>
    /// 发送信息统计条件查询
    /// </summary>
    public class MessageLogSummaryControl : UserControl, Dorvitec.TInterface.IMyModule {

        /// <summary>
        /// 菜单项GUID
        /// </summary>
        public const string GUID = "1C01A06856A54B6E83B7640C10B3C867";

        /// <summary>
        /// Backing field for MyApplication. The query handler reads DataAccess from it, so it must
        /// be set before the button is clicked; if it is null, the resulting exception is caught
        /// and shown as a message.
        /// </summary>
        private Dorvitec.TInterface.IMyApplication application;

        /// <summary>
        /// 接口应用程序
        /// </summary>
        public Dorvitec.TInterface.IMyApplication MyApplication {
            get {
                return this.application;
            }
            set {
                this.application = value;
            }
        }

        public MessageLogSummaryControl() {
            InitializeComponent();
            // The grids get their tables on Load, after InitializeComponent has created them.
            this.Load += new EventHandler(MessageLogSummary_Load);
        }

        /// <summary>
        /// InitGridViewSummary must run before any query, because the query handler casts
        /// dataGridView2.DataSource back to a DataTable and reuses it.
        /// </summary>
        private void MessageLogSummary_Load(object sender, EventArgs e) {
            InitGridView();
            InitGridViewSummary();
        }

        /// <summary>
        /// Fills the balance grid from provider data and a count query, then fills the detail grid
        /// from a grouped query built from the filter fields. Finally it sums the detail rows into
        /// txtSummary. Any exception stops the remaining steps, so earlier grids may already show
        /// new data.
        /// </summary>
        private void btnQuery_Click(object sender, EventArgs e) {
            try {
                Dorvitec.TIDataAccess.IDataAccess da = MyApplication.DataAccess;
                string smsAccount = Settings.AccountSettings.SmsAccount;
                // The stored password is run through TSecurity.Decode before it is handed to the
                // SMS client.
                string smsPassword = Dorvitec.TCommons.TSecurity.Decode(Settings.AccountSettings.SmsPassword);
                int smsProvider = Settings.AccountSettings.SmsProviderID;
                decimal amount = 0.0M;
                decimal totalPrice = Settings.AccountSettings.SmsPrice;
                int smsSended = 0;
                int smsRemain = 0;

                // The client is built from the configured provider id, account and decoded
                // password. The account data it returns drives the balance row.
                ISms sms = Utils.NewSms(da, smsProvider, smsAccount, smsPassword, true);
                UserInfo account = sms.GetUserInfo();

                // The locally configured price replaces whatever price the provider reported, so
                // every figure below uses the settings price.
                account.Price = totalPrice;

                // When the provider reports no remaining fee, the fee is derived from the count.
                // For example, price 0.05 with Riches 200 gives RemainFee 10.
                if (account.RemainFee <= 0) {
                    account.RemainFee = account.Price * account.Riches;
                }
                else if (account.Price != 0) {
                    account.Riches = account.RemainFee / account.Price;
                }

                amount = account.RemainFee;
                // Convert.ToInt32 on a decimal rounds to the nearest whole number, with halves
                // going to the even one. So 10 / 0.8 = 12.5 shows as 12 remaining.
                smsRemain = Convert.ToInt32(account.Riches);

                //发送短信数量
                StringBuilder sbSql = new StringBuilder();
                sbSql.Length = 0;
                // Counts successful log rows for the configured account, one per message. This can
                // differ from the charged FactCount below.
                sbSql.AppendLine("SELECT COUNT(0) FROM Sms_Log WHERE Succeed=1");
                sbSql.AppendLine("AND [Account] = @Account");
                Dorvitec.TIDataAccess.DataAccessStruct.CommandStruct cs = new Dorvitec.TIDataAccess.DataAccessStruct.CommandStruct();
                cs.CommandText = sbSql.ToString();
                cs.CommandType = CommandType.Text;
                cs.Parameters = new IDataParameter[1];
                cs.Parameters[0] = da.AddParameter("@Account", Dorvitec.TIDataAccess.DataAccessStruct.DataType.String);
                cs.Parameters[0].Value = Settings.AccountSettings.SmsAccount;
                object countObject = da.ExecuteScalar(cs);
                // Both null and DBNull are rejected. If parsing fails, smsSended stays 0.
                if (countObject != DBNull.Value && countObject != null) {
                    int.TryParse(countObject.ToString(), out smsSended);
                }

                DataTable dt = (DataTable)this.dataGridView2.DataSource;
                // Clearing first keeps the balance grid at exactly one row after each query. Its
                // columns are string-typed, so the values carry unit suffixes.
                dt.Rows.Clear();
                DataRow dw = dt.NewRow();
                dw["Amount"] = amount.ToString() + "元";
                dw["Price"] = totalPrice.ToString() + "元";
                dw["SendedCount"] = smsSended.ToString() + "条";
                dw["RemainCount"] = smsRemain.ToString() + "条";
                dt.Rows.Add(dw);

                //分项数量
                sbSql.Length = 0;
                // @BeginDate and @EndDate are echoed as columns, so every row shows the picker
                // values even when the date filters are off.
                sbSql.AppendLine("SELECT a.Tel,a.Vip,a.VipName,ct.Customer_ID CustomerId,ct.Abbrev CustomerName,@BeginDate BeginDate,@EndDate EndDate,COUNT(a.Succeed) SendedCount");
                // Each row's charged count is (LEN-1)/70+1 in integer division, so 70 characters
                // count as 1 and 71 as 2. An empty message still counts as 1; a null one adds
                // nothing, because LEN of NULL gives NULL and SUM skips it.
                sbSql.AppendLine(",SUM((LEN(CAST(a.MsgContent AS NVARCHAR(MAX)))-1)/70+1) FactCount");
                sbSql.AppendLine("FROM Sms_Log a");
                // LEFT JOINs keep log rows with no matching VIP or customer; those rows group with
                // null customer columns.
                sbSql.AppendLine("LEFT JOIN CustomerVip v ON a.Vip=v.Vip");
                sbSql.AppendLine("LEFT JOIN Customer ct ON v.Customer_ID=ct.Customer_ID");
                sbSql.AppendLine("WHERE a.Succeed=1");
                // The account clause is dropped only when the all-accounts box is ticked.
                if (!this.cbNotFilterAccount.Checked) {
                    sbSql.AppendLine("AND a.[Account] = @Account");
                }
                if (!string.IsNullOrEmpty(this.txtOperator.Text)) {
                    // The value is passed as a parameter, but any % or _ the user types still acts
                    // as a LIKE wildcard.
                    sbSql.AppendLine("AND a.Operator LIKE '%'+@Operator+'%'");
                }
                if (!string.IsNullOrEmpty(this.txtVip.Text)) {
                    sbSql.AppendLine("AND a.Vip LIKE '%'+@Vip+'%'");
                }
                if (!string.IsNullOrEmpty(this.txtVipName.Text)) {
                    sbSql.AppendLine("AND a.VipName LIKE '%'+@VipName+'%'");
                }
                if (!string.IsNullOrEmpty(this.txtCustomer.Text)) {
                    // Matches on Customer_ID, not the abbreviation. Rows with no joined customer
                    // drop out, because LIKE against NULL is not true.
                    sbSql.AppendLine("AND ct.Customer_ID LIKE '%'+@CustomerId+'%'");
                }
                if (!string.IsNullOrEmpty(this.txtTel.Text)) {
                    sbSql.AppendLine("AND a.Tel LIKE '%'+@Tel+'%'");
                }
                if (this.beginDate.Checked) {
                    // DATEDIFF by DAY compares calendar days only, so any time on the begin day or
                    // end day is included.
                    sbSql.AppendLine("AND DATEDIFF(DAY,@BeginDate,a.OccurTime)>=0");
                }
                if (this.endDate.Checked) {
                    sbSql.AppendLine("AND DATEDIFF(DAY,@EndDate,a.OccurTime)<=0");
                }
                sbSql.AppendLine("GROUP BY a.Tel,a.Vip,a.VipName,ct.Customer_ID,ct.Abbrev");
                sbSql.AppendLine("ORDER BY a.Tel,a.Vip");
                cs = new Dorvitec.TIDataAccess.DataAccessStruct.CommandStruct();
                cs.CommandText = sbSql.ToString();
                cs.CommandType = CommandType.Text;
                // All eight parameters are always attached, even when their filter clause is left
                // out, so the query text and the parameter list never fall out of step. Filters
                // left blank are never referenced, so their empty values do not narrow the result.
                cs.Parameters = new IDataParameter[8];
                cs.Parameters[0] = da.AddParameter("@Vip", Dorvitec.TIDataAccess.DataAccessStruct.DataType.String);
                cs.Parameters[0].Value = this.txtVip.Text;
                cs.Parameters[1] = da.AddParameter("@VipName", Dorvitec.TIDataAccess.DataAccessStruct.DataType.String);
                cs.Parameters[1].Value = this.txtVipName.Text;
                cs.Parameters[2] = da.AddParameter("@Tel", Dorvitec.TIDataAccess.DataAccessStruct.DataType.String);
                cs.Parameters[2].Value = this.txtTel.Text;
                cs.Parameters[3] = da.AddParameter("@BeginDate", Dorvitec.TIDataAccess.DataAccessStruct.DataType.Date);
                // Only the yyyy-MM-dd text of the picker reaches the query, so its time part never
                // matters.
                cs.Parameters[3].Value = this.beginDate.Value.ToString("yyyy-MM-dd");
                cs.Parameters[4] = da.AddParameter("@EndDate", Dorvitec.TIDataAccess.DataAccessStruct.DataType.Date);
                cs.Parameters[4].Value = this.endDate.Value.ToString("yyyy-MM-dd");
                cs.Parameters[5] = da.AddParameter("@Account", Dorvitec.TIDataAccess.DataAccessStruct.DataType.String);
                cs.Parameters[5].Value = Settings.AccountSettings.SmsAccount;
                cs.Parameters[6] = da.AddParameter("@CustomerId", Dorvitec.TIDataAccess.DataAccessStruct.DataType.String);
                cs.Parameters[6].Value = this.txtCustomer.Text;
                cs.Parameters[7] = da.AddParameter("@Operator", Dorvitec.TIDataAccess.DataAccessStruct.DataType.String);
                cs.Parameters[7].Value = this.txtOperator.Text;

                DataTable detailTable = da.ExecuteQueryDataTable(cs);
                // The query result replaces the table InitGridView built. Its column names must
                // keep matching the aliases in the SELECT, or localeGridView will not translate
                // their headers.
                this.dataGridView1.DataSource = detailTable;
                localeGridView();

                int totalSendCount = 0;
                // On an empty result, SUM gives DBNull and the total stays 0. Rows with
                // SendedCount 3 and 2 give 5.
                countObject = detailTable.Compute("SUM(SendedCount)", "");
                if (countObject != DBNull.Value && countObject != null) int.TryParse(countObject.ToString(), out totalSendCount);
                int totalFactCount = 0;
                countObject = detailTable.Compute("SUM(FactCount)", "");
                if (countObject != DBNull.Value && countObject != null) int.TryParse(countObject.ToString(), out totalFactCount);

                sbSql.Length = 0;
                // The spend is price times charged units. For example, price 0.05 with FactCount 7
                // gives 0.35 元.
                sbSql.AppendFormat("共查询到{0}条信息,实际扣款{1}条(每条70字),当前短信价格为{2},短信消费金额为{3}元.",
                    totalSendCount, totalFactCount, totalPrice, totalPrice * totalFactCount);
                this.txtSummary.Text = sbSql.ToString();
            }
            catch (Exception ex) {
                // Every failure, including provider or SQL errors, ends up here as an information
                // box. Grids already updated keep their new contents.
                MessageBox.Show(ex.Message, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 初始化统计列表
        /// </summary>
        private void InitGridViewSummary() {
            // All columns are strings because the query handler writes formatted text with units
            // into them.
            DataTable knobby = new DataTable();
            knobby.Columns.Add("Amount", typeof(String));
            knobby.Columns.Add("Price", typeof(String));
            knobby.Columns.Add("SendedCount", typeof(String));
            knobby.Columns.Add("RemainCount", typeof(String));
            this.dataGridView2.DataSource = knobby;

            //调用本地化显示
            localeGridViewSummary();
        }

        /// <summary>
        /// 本地化统计列表汉化
        /// </summary>
        private void localeGridViewSummary() {
            // Each header is set only if its column exists, so a missing column is skipped instead
            // of throwing.
            if (dataGridView2.Columns.Count >= 1) {
                if (dataGridView2.Columns.Contains("Amount"))
                    dataGridView2.Columns["Amount"].HeaderText = "账号余额";
                if (dataGridView2.Columns.Contains("Price"))
                    dataGridView2.Columns["Price"].HeaderText = "当前短信价格";
                if (dataGridView2.Columns.Contains("SendedCount"))
                    dataGridView2.Columns["SendedCount"].HeaderText = "已发短信条数";
                if (dataGridView2.Columns.Contains("RemainCount"))
                    dataGridView2.Columns["RemainCount"].HeaderText = "剩余短信条数";
            }
        }

        /// <summary>
        /// 初始化查询结果列表
        /// </summary>
        private void InitGridView() {
            // The columns mirror the detail query's aliases, so headers are translated before the
            // first query. The two count columns are Int32, as the query returns them.
            DataTable knobby = new DataTable();
            knobby.Columns.Add("Tel", typeof(String));
            knobby.Columns.Add("Vip", typeof(String));
            knobby.Columns.Add("VipName", typeof(String));
            knobby.Columns.Add("CustomerId", typeof(String));
            knobby.Columns.Add("CustomerName", typeof(String));
            knobby.Columns.Add("BeginDate", typeof(String));
            knobby.Columns.Add("EndDate", typeof(String));
            knobby.Columns.Add("SendedCount", typeof(Int32));
            knobby.Columns.Add("FactCount", typeof(Int32));
            this.dataGridView1.DataSource = knobby;
            //调用本地化显示
            localeGridView();
        }

        /// <summary>
        /// 本地化查询结果列表
        /// </summary>
        private void localeGridView() {
            // Runs after each rebinding, because freshly generated columns show their raw names as
            // headers.
            if (dataGridView1.Columns.Count >= 1) {
                if (dataGridView1.Columns.Contains("Vip"))
                    dataGridView1.Columns["Vip"].HeaderText = "VIP编号";
                if (dataGridView1.Columns.Contains("VipName"))
                    dataGridView1.Columns["VipName"].HeaderText = "VIP姓名";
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
                if (dataGridView1.Columns.Contains("Tel"))
                    dataGridView1.Columns["Tel"].HeaderText = "手机号码";
                if (dataGridView1.Columns.Contains("BeginDate"))
                    dataGridView1.Columns["BeginDate"].HeaderText = "开始日期";
                if (dataGridView1.Columns.Contains("EndDate"))
                    dataGridView1.Columns["EndDate"].HeaderText = "截止日期";
                if (dataGridView1.Columns.Contains("SendedCount"))
                    dataGridView1.Columns["SendedCount"].HeaderText = "发送条数";
                if (dataGridView1.Columns.Contains("FactCount"))
                    dataGridView1.Columns["FactCount"].HeaderText = "扣款条数(每条70个字)";
            }
        }

        /// <summary>
        /// Owns imageList1 and contextMenuStrip1, which are created with it and released in
        /// Dispose.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Disposes the components container only when called from Dispose(), then lets the base
        /// class release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls; btnQuery.Click is the only event wired here. The date
        /// pickers start unchecked and the all-accounts box is off. So by default a query filters
        /// by account but not by date.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MessageLogSummaryControl));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            this.toolStrip1 = new ToolStrip();
            this.btnQuery = new ToolStripButton();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.menuFromGeneric = new ToolStripMenuItem();
            this.imageList1 = new ImageList(this.components);
            this.panelHeader = new Panel();
            this.endDate = new DateTimePicker();
            this.beginDate = new DateTimePicker();
            this.label7 = new Label();
            this.label6 = new Label();
            this.label4 = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.label3 = new Label();
            this.txtVipName = new TextBox();
            this.txtVip = new TextBox();
            this.txtOperator = new TextBox();
            this.txtTel = new TextBox();
            this.cbNotFilterAccount = new CheckBox();
            this.splitContainer1 = new SplitContainer();
            this.dataGridView2 = new DataGridView();
            this.panel1 = new Panel();
            this.dataGridView1 = new DataGridView();
            this.txtSummary = new TextBox();
            this.label10 = new Label();
            this.txtCustomer = new TextBox();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView2)).BeginInit();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = Color.Transparent;
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
            this.btnQuery});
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
            this.panelHeader.Controls.Add(this.cbNotFilterAccount);
            this.panelHeader.Controls.Add(this.endDate);
            this.panelHeader.Controls.Add(this.beginDate);
            this.panelHeader.Controls.Add(this.label7);
            this.panelHeader.Controls.Add(this.label6);
            this.panelHeader.Controls.Add(this.label4);
            this.panelHeader.Controls.Add(this.label2);
            this.panelHeader.Controls.Add(this.label1);
            this.panelHeader.Controls.Add(this.label3);
            this.panelHeader.Controls.Add(this.txtVipName);
            this.panelHeader.Controls.Add(this.txtVip);
            this.panelHeader.Controls.Add(this.txtOperator);
            this.panelHeader.Controls.Add(this.txtTel);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Location = new Point(0, 25);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(641, 64);
            this.panelHeader.TabIndex = 1;
            // 
            // endDate
            // 
            this.endDate.Checked = false;
            this.endDate.CustomFormat = "yyyy-MM-dd";
            this.endDate.Format = DateTimePickerFormat.Custom;
            this.endDate.Location = new Point(530, 30);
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
            this.beginDate.Location = new Point(395, 30);
            this.beginDate.Name = "beginDate";
            this.beginDate.ShowCheckBox = true;
            this.beginDate.Size = new Size(99, 21);
            this.beginDate.TabIndex = 4;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(503, 35);
            this.label7.Name = "label7";
            this.label7.Size = new Size(17, 12);
            this.label7.TabIndex = 7;
            this.label7.Text = "至";
            this.label7.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(333, 35);
            this.label6.Name = "label6";
            this.label6.Size = new Size(59, 12);
            this.label6.TabIndex = 7;
            this.label6.Text = "发送时间:";
            this.label6.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(173, 35);
            this.label4.Name = "label4";
            this.label4.Size = new Size(53, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "VIP姓名:";
            this.label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 35);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 12);
            this.label2.TabIndex = 7;
            this.label2.Text = "VIP卡号:";
            this.label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(179, 7);
            this.label1.Name = "label1";
            this.label1.Size = new Size(47, 12);
            this.label1.TabIndex = 7;
            this.label1.Text = "操作员:";
            this.label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 7);
            this.label3.Name = "label3";
            this.label3.Size = new Size(59, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "手机号码:";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtVipName
            // 
            this.txtVipName.Location = new Point(226, 31);
            this.txtVipName.Name = "txtVipName";
            this.txtVipName.Size = new Size(100, 21);
            this.txtVipName.TabIndex = 3;
            // 
            // txtVip
            // 
            this.txtVip.Location = new Point(65, 31);
            this.txtVip.Name = "txtVip";
            this.txtVip.Size = new Size(100, 21);
            this.txtVip.TabIndex = 2;
            // 
            // txtOperator
            // 
            this.txtOperator.Location = new Point(226, 3);
            this.txtOperator.Name = "txtOperator";
            this.txtOperator.Size = new Size(100, 21);
            this.txtOperator.TabIndex = 1;
            // 
            // txtTel
            // 
            this.txtTel.Location = new Point(65, 4);
            this.txtTel.Name = "txtTel";
            this.txtTel.Size = new Size(100, 21);
            this.txtTel.TabIndex = 0;
            // 
            // cbNotFilterAccount
            // 
            this.cbNotFilterAccount.AutoSize = true;
            this.cbNotFilterAccount.Location = new Point(530, 7);
            this.cbNotFilterAccount.Name = "cbNotFilterAccount";
            this.cbNotFilterAccount.Size = new Size(96, 16);
            this.cbNotFilterAccount.TabIndex = 0;
            this.cbNotFilterAccount.Text = "所有短信账户";
            this.cbNotFilterAccount.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 89);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new Size(641, 352);
            this.splitContainer1.SplitterDistance = 75;
            this.splitContainer1.TabIndex = 2;
            // 
            // dataGridView2
            // 
            this.dataGridView2.AllowUserToAddRows = false;
            this.dataGridView2.AllowUserToDeleteRows = false;
            this.dataGridView2.AllowUserToResizeRows = false;
            this.dataGridView2.BackgroundColor = Color.WhiteSmoke;
            this.dataGridView2.BorderStyle = BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = Color.WhiteSmoke;
            dataGridViewCellStyle1.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dataGridView2.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView2.Dock = DockStyle.Fill;
            this.dataGridView2.Location = new Point(0, 0);
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.ReadOnly = true;
            this.dataGridView2.RowHeadersVisible = false;
            this.dataGridView2.RowTemplate.Height = 23;
            this.dataGridView2.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView2.Size = new Size(641, 75);
            this.dataGridView2.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dataGridView1);
            this.panel1.Controls.Add(this.txtSummary);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(641, 273);
            this.panel1.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = Color.WhiteSmoke;
            this.dataGridView1.BorderStyle = BorderStyle.Fixed3D;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = Color.WhiteSmoke;
            dataGridViewCellStyle2.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(641, 217);
            this.dataGridView1.TabIndex = 4;
            // 
            // txtSummary
            // 
            this.txtSummary.Dock = DockStyle.Bottom;
            this.txtSummary.Location = new Point(0, 217);
            this.txtSummary.Multiline = true;
            this.txtSummary.Name = "txtSummary";
            this.txtSummary.ReadOnly = true;
            this.txtSummary.Size = new Size(641, 56);
            this.txtSummary.TabIndex = 1;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(332, 7);
            this.label10.Name = "label10";
            this.label10.Size = new Size(59, 12);
            this.label10.TabIndex = 13;
            this.label10.Text = "发卡店铺:";
            this.label10.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtCustomer
            // 
            this.txtCustomer.Location = new Point(394, 3);
            this.txtCustomer.Name = "txtCustomer";
            this.txtCustomer.Size = new Size(100, 21);
            this.txtCustomer.TabIndex = 12;
            // 
            // MessageLogSummaryControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.WhiteSmoke;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panelHeader);
            this.Controls.Add(this.toolStrip1);
            this.Name = "MessageLogSummaryControl";
            this.Size = new Size(641, 441);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridView2)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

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
        private Label label6;
        /// <summary>
        /// Checked decides whether a date clause is added; Value is always passed as a parameter.
        /// </summary>
        private DateTimePicker beginDate;
        private DateTimePicker endDate;
        private Label label7;
        private SplitContainer splitContainer1;
        /// <summary>
        /// When ticked, the query counts messages from every account instead of only the configured
        /// one.
        /// </summary>
        private CheckBox cbNotFilterAccount;
        private Panel panel1;
        private DataGridView dataGridView1;
        /// <summary>
        /// Read-only multiline box that receives the totals sentence after each query.
        /// </summary>
        private TextBox txtSummary;
        private DataGridView dataGridView2;
        private Label label10;
        private TextBox txtCustomer;
    }
}
