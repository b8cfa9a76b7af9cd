/*
 * Asks the user for a single value in a small modal dialog. The caller sets Type, LabelText,
 * WindowCaption, DataSource and optionally ValidataFunc before showing it. On load one input
 * control is built beside the caption label: a text box for 0, a drop-down list for 1, a masked
 * text box for 2. Clicking OK reads that control into Value and closes with OK only when there is
 * no validator or the validator accepts the value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TaldeLix.Infrastructure.Utility;
using System.Linq;
using System.IO;
using System.Data;
namespace TaldeLix.Setup
{
    public class InputForm : Form
    {
        /// <summary>
        /// Holds the result after OK: a string for types 0 and 2, the selected item's Value for
        /// type 1, and null for any other type.
        /// </summary>
        public object Value;
        private Control _control;
        /// <summary>
        /// Returning false leaves the dialog open with Value already set, so the user can correct
        /// the input and press OK again.
        /// </summary>
        public Func<object, bool> ValidataFunc;
        private Button btnOk;
        private Label lbCaption;


        public InputForm()
        {
            InitializeComponent();
        }

        private string _windowCaption;
        public string WindowCaption
        {
            set { _windowCaption = value; }
            get { return _windowCaption; }
        }

        private Int32 _type;
        /// <summary>
        /// 控件类型：文本(Textbox)--0,下拉(DropDown)--1,密码(PasswordTextbox)--2
        /// </summary>
        public Int32 Type
        {
            set { _type = value; }
            get { return _type; }
        }

        private string _labelText;
        public string LabelText
        {
            set { _labelText = value; }
            get { return _labelText; }
        }

        private object _dataSource;
        public object DataSource
        {
            set { _dataSource = value; }
            get { return _dataSource; }
        }

        private void InputForm_Load(object sender, EventArgs e)
        {
            // A custom icon, when supplied as bytes, replaces the designer icon.
            if (OEMHelper.SetupIconImage != null)
            {
                var ms = new MemoryStream(OEMHelper.SetupIconImage);
                this.Icon = new System.Drawing.Icon(ms);
            }
            this.Text = WindowCaption ?? "录入";
            lbCaption.Text = this.LabelText + ":";

            // The control is placed 10 pixels right of the caption label on the same row; any
            // other Type adds no control.
            switch (this.Type)
            {

                case 0:
                    TextBox txtEdit = new TextBox();
                    txtEdit.Width = 200;
                    txtEdit.Location = new Point(lbCaption.Location.X + lbCaption.Width + 10, lbCaption.Location.Y);
                    _control = txtEdit;
                    _control.TabIndex = 0;
                    _control.Focus();
                    _control.Select();
                    this.Controls.Add(_control);
                    break;
                case 1:
                    ComboBox cbType = new ComboBox();
                    cbType.DropDownStyle = ComboBoxStyle.DropDownList;
                    // Items in DataSource are expected to expose Value and Text members, which
                    // bind to the selected value and the shown text.
                    cbType.ValueMember = "Value";
                    cbType.DisplayMember = "Text";
                    cbType.DataSource = this.DataSource;
                    cbType.Location = new Point(lbCaption.Location.X + lbCaption.Width + 10, lbCaption.Location.Y);
                    _control = cbType;
                    this.Controls.Add(_control);
                    break;
                case 2:
                    TextBox pwdTxt = new TextBox();
                    pwdTxt.PasswordChar = '*';
                    pwdTxt.Width = 200;
                    pwdTxt.Location = new Point(lbCaption.Location.X + lbCaption.Width + 10, lbCaption.Location.Y);
                    _control = pwdTxt;
                    _control.TabIndex = 0;
                    _control.Focus();
                    _control.Select();
                    this.Controls.Add(_control);
                    break;
                default:
                    break;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Cleared first so a type with no control yields null rather than a previous result.
            this.Value = null;
            switch (this.Type)
            {
                case 0:
                    TextBox txtEdit = _control as TextBox;
                    if (txtEdit != null)
                    {
                        this.Value = txtEdit.Text;
                    }
                    break;
                case 1:
                    ComboBox cbType = _control as ComboBox;
                    if (cbType != null)
                    {
                        this.Value = cbType.SelectedValue;
                    }
                    break;
                case 2:
                    TextBox pwdTxt = _control as TextBox;
                    if (pwdTxt != null)
                    {
                        this.Value = pwdTxt.Text;
                    }
                    break;
            }

            // DialogResult is set only on success; setting it closes the modal dialog.
            if (this.ValidataFunc != null)
            {
                if (this.ValidataFunc(this.Value))
                {
                    this.DialogResult = DialogResult.OK;
                }
            }
            else
                this.DialogResult = DialogResult.OK;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputForm));
            this.btnOk = new System.Windows.Forms.Button();
            this.lbCaption = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOk.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOk.Location = new System.Drawing.Point(230, 100);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确 定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lbCaption
            // 
            this.lbCaption.Location = new System.Drawing.Point(26, 32);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(70, 14);
            this.lbCaption.TabIndex = 2;
            this.lbCaption.Text = "labelControl1";
            // 
            // InputForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(317, 135);
            this.Controls.Add(this.lbCaption);
            this.Controls.Add(this.btnOk);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "InputForm";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.InputForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
