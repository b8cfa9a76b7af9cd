using System;
using System.IO;
using System.Windows.Forms;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Response;
using TaldeLix.Infrastructure.ServiceProxy;
using TaldeLix.Infrastructure.Utility;

namespace TaldeLix.Setup
{
    /// <summary>
    /// 安装程序
    /// </summary>
    public class InstallForm : Form
    {
        private Label lblServerIP;
        private TextBox txtServerIP;
        private Label lblServerPort;
        private TextBox txtServerPort;
        private Label lblUpgradePort;
        private TextBox txtUpgradePort;
        private Label lblInstallType;
        private ComboBox cbInstallType;
        private Label lblInstallPath;
        private TextBox txtInstallPath;
        private Button btnInstall;
        private Button btnCancel;

        public InstallForm()
        {
            InitializeComponent();
            cbInstallType.DataSource = Enum.GetValues(typeof(InstallType));
            txtInstallPath.Text = Application.StartupPath;
        }

        private void InstallForm_Load(object sender, EventArgs e)
        {
            if (OEMHelper.SetupIconImage != null)
            {
                var ms = new MemoryStream(OEMHelper.SetupIconImage);
                this.Icon = new System.Drawing.Icon(ms);
            }
            this.Text = OEMHelper.Title + "安装程序";
        }

        /// <summary>
        /// 安装
        /// </summary>
        private void btnInstall_Click(object sender, EventArgs e)
        {
            int serverPort;
            if (string.IsNullOrWhiteSpace(txtServerIP.Text) || !int.TryParse(txtServerPort.Text.Trim(), out serverPort))
            {
                MessageBox.Show("请输入服务器地址和端口", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            //安装程序没有登录，请求走HTTP
            Proxy proxy = new Proxy();
            proxy.ApplySetting(new ProxySetting { IP = txtServerIP.Text.Trim(), Port = serverPort, IsWebProxyMode = true });

            VoidResponse testResponse = proxy.Execute(new TestConnectServerRequest { ClinetType = 1 });
            if (testResponse.IsError)
            {
                MessageBox.Show("连接服务器失败：" + testResponse.ErrorMessage, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            InstallType installType = (InstallType)cbInstallType.SelectedItem;
            if ((installType == InstallType.POS || installType == InstallType.POSWithServer) && !ValidInstallPOS(proxy, installType))
            {
                return;
            }

            FileListMD5Response fileResponse = proxy.Execute(new GetInstallFileInfoRequest { InstallType = installType, Is64BitSystem = Environment.Is64BitOperatingSystem });
            if (fileResponse.IsError)
            {
                MessageBox.Show(fileResponse.ErrorMessage, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string installPath = txtInstallPath.Text.Trim();
            var dlf = new DownLoadForm
            {
                Proxy = proxy,
                InstallPort = Convert.ToInt32(txtUpgradePort.Text.Trim()),
                DownLoadFiles = fileResponse.Result,
                DownLoadPath = installPath + "\\"
            };
            if (dlf.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            string settingFile = Path.Combine(installPath, "Setting.config");
            File.WriteAllText(settingFile, "<configuration><appSettings /></configuration>");
            AppSettings.SetValue(settingFile, "ServerIP", txtServerIP.Text.Trim());
            AppSettings.SetValue(settingFile, "ServerPort", serverPort.ToString());
            AppSettings.SetValue(settingFile, "UpgradePort", txtUpgradePort.Text.Trim());
            MessageBox.Show("安装完成", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            Close();
        }

        /// <summary>
        /// 选择账套、验证门店和POS机器
        /// </summary>
        private bool ValidInstallPOS(Proxy proxy, InstallType installType)
        {
            DataTableResponse accountResponse = proxy.Execute(new GetInstallAccountListRequest { ClinetType = 1 });
            if (accountResponse.IsError)
            {
                MessageBox.Show(accountResponse.ErrorMessage, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            var accountForm = new InputForm { Type = 1, LabelText = "账套", DataSource = accountResponse.Result };
            if (accountForm.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            string accountName = Convert.ToString(accountForm.Value);
            string systemCode = SystemInfo.GetMachineCode();

            var shopForm = new InputForm { Type = 0, LabelText = "门店编号" };
            shopForm.ValidataFunc = (value) =>
            {
                ResultResponse shopResponse = proxy.Execute(new ValidInstallPOSShopRequest { SystemCode = systemCode, AccountName = accountName, POSShopId = Convert.ToString(value) });
                if (!shopResponse.Result.Success)
                {
                    MessageBox.Show(shopResponse.IsError ? shopResponse.ErrorMessage : shopResponse.Result.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return shopResponse.Result.Success;
            };
            if (shopForm.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            string shopId = Convert.ToString(shopForm.Value);

            ResultResponse machineResponse = installType == InstallType.POS
                ? proxy.Execute(new ValidInstallPOSMachineRequest { SystemCode = systemCode, AccountName = accountName, ShopID = shopId })
                : proxy.Execute(new ValidInstallLocalPOSMachineRequest { SystemCode = systemCode, AccountName = accountName, ShopID = shopId });
            if (!machineResponse.Result.Success)
            {
                MessageBox.Show(machineResponse.IsError ? machineResponse.ErrorMessage : machineResponse.Result.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region 窗体设计
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblServerIP = new System.Windows.Forms.Label();
            this.txtServerIP = new System.Windows.Forms.TextBox();
            this.lblServerPort = new System.Windows.Forms.Label();
            this.txtServerPort = new System.Windows.Forms.TextBox();
            this.lblUpgradePort = new System.Windows.Forms.Label();
            this.txtUpgradePort = new System.Windows.Forms.TextBox();
            this.lblInstallType = new System.Windows.Forms.Label();
            this.cbInstallType = new System.Windows.Forms.ComboBox();
            this.lblInstallPath = new System.Windows.Forms.Label();
            this.txtInstallPath = new System.Windows.Forms.TextBox();
            this.btnInstall = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblServerIP
            // 
            this.lblServerIP.Location = new System.Drawing.Point(20, 23);
            this.lblServerIP.Name = "lblServerIP";
            this.lblServerIP.Size = new System.Drawing.Size(80, 14);
            this.lblServerIP.Text = "服务器地址:";
            // 
            // txtServerIP
            // 
            this.txtServerIP.Location = new System.Drawing.Point(110, 20);
            this.txtServerIP.Name = "txtServerIP";
            this.txtServerIP.Size = new System.Drawing.Size(240, 21);
            this.txtServerIP.TabIndex = 0;
            // 
            // lblServerPort
            // 
            this.lblServerPort.Location = new System.Drawing.Point(20, 53);
            this.lblServerPort.Name = "lblServerPort";
            this.lblServerPort.Size = new System.Drawing.Size(80, 14);
            this.lblServerPort.Text = "服务器端口:";
            // 
            // txtServerPort
            // 
            this.txtServerPort.Location = new System.Drawing.Point(110, 50);
            this.txtServerPort.Name = "txtServerPort";
            this.txtServerPort.Size = new System.Drawing.Size(240, 21);
            this.txtServerPort.TabIndex = 1;
            // 
            // lblUpgradePort
            // 
            this.lblUpgradePort.Location = new System.Drawing.Point(20, 83);
            this.lblUpgradePort.Name = "lblUpgradePort";
            this.lblUpgradePort.Size = new System.Drawing.Size(80, 14);
            this.lblUpgradePort.Text = "升级端口:";
            // 
            // txtUpgradePort
            // 
            this.txtUpgradePort.Location = new System.Drawing.Point(110, 80);
            this.txtUpgradePort.Name = "txtUpgradePort";
            this.txtUpgradePort.Size = new System.Drawing.Size(240, 21);
            this.txtUpgradePort.TabIndex = 2;
            this.txtUpgradePort.Text = "8099";
            // 
            // lblInstallType
            // 
            this.lblInstallType.Location = new System.Drawing.Point(20, 113);
            this.lblInstallType.Name = "lblInstallType";
            this.lblInstallType.Size = new System.Drawing.Size(80, 14);
            this.lblInstallType.Text = "安装类型:";
            // 
            // cbInstallType
            // 
            this.cbInstallType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbInstallType.Location = new System.Drawing.Point(110, 110);
            this.cbInstallType.Name = "cbInstallType";
            this.cbInstallType.Size = new System.Drawing.Size(240, 20);
            this.cbInstallType.TabIndex = 3;
            // 
            // lblInstallPath
            // 
            this.lblInstallPath.Location = new System.Drawing.Point(20, 143);
            this.lblInstallPath.Name = "lblInstallPath";
            this.lblInstallPath.Size = new System.Drawing.Size(80, 14);
            this.lblInstallPath.Text = "安装目录:";
            // 
            // txtInstallPath
            // 
            this.txtInstallPath.Location = new System.Drawing.Point(110, 140);
            this.txtInstallPath.Name = "txtInstallPath";
            this.txtInstallPath.Size = new System.Drawing.Size(240, 21);
            this.txtInstallPath.TabIndex = 4;
            // 
            // btnInstall
            // 
            this.btnInstall.Location = new System.Drawing.Point(194, 180);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(75, 23);
            this.btnInstall.TabIndex = 5;
            this.btnInstall.Text = "安装";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(275, 180);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // InstallForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(374, 220);
            this.Controls.Add(this.lblServerIP);
            this.Controls.Add(this.txtServerIP);
            this.Controls.Add(this.lblServerPort);
            this.Controls.Add(this.txtServerPort);
            this.Controls.Add(this.lblUpgradePort);
            this.Controls.Add(this.txtUpgradePort);
            this.Controls.Add(this.lblInstallType);
            this.Controls.Add(this.cbInstallType);
            this.Controls.Add(this.lblInstallPath);
            this.Controls.Add(this.txtInstallPath);
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "InstallForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "安装程序";
            this.Load += new System.EventHandler(this.InstallForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
