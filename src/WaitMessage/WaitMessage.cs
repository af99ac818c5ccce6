/*
 * Shows a top-most wait dialog while a caller's delegate runs on a BackgroundWorker. When the form
 * appears, OnShown attaches the worker events and starts the delegate, passing this form as its
 * IWaitStatus. Each non-null Message the delegate sets goes through ReportProgress to
 * OnProgressChanged, which updates the status label. On completion any exception lands in
 * LastException, DialogResult becomes Cancel on error or OK otherwise, and the form closes itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Rentano.Utils.WaitMessage
{
    public class WaitMessage : Form, IWaitStatus
    {
        /// <summary>
        /// Initial status text; the two-argument constructor replaces it before the form is shown.
        /// </summary>
        private readonly string _defaultMessage = "Przetwarzanie danych";

        private System.ComponentModel.IContainer components;
        private BackgroundWorker backgroundWorker;
        private Label label1;
        private Label progressMessage;
        private GradientProgressBar gradientProgressBar;
        private PictureBox pictureBox1;
        private WorkerHandler _worker;
        private Exception _lastException;
   
        public Exception LastException
        {
            get { return _lastException; }
        }

        private void Initialize(WorkerHandler worker)
        {
            if (worker == null)
            {
                throw new ArgumentNullException("worker");
            }

            components = new System.ComponentModel.Container();
            InitializeComponent();
            this.ClientSize = new Size(280, 70);
            _worker = worker;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Location = new Point(0, 0);
        }

        public WaitMessage(WorkerHandler worker)
        {
            Initialize(worker);
        }

        public WaitMessage(WorkerHandler worker, string message)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            _defaultMessage = message;
            Initialize(worker);
        }

        /// <summary>
        /// Runs off the UI thread, so the delegate should report status through Message rather than
        /// touch controls.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            _worker(this);
        }

        /// <summary>
        /// Wired to Shown, so work starts only once the dialog is visible; a form that is never
        /// shown never runs the delegate.
        /// </summary>
        private void OnShown(object sender, EventArgs e)
        {
            progressMessage.Text = _defaultMessage;

            backgroundWorker.DoWork += DoWork;
            backgroundWorker.RunWorkerCompleted += OnRunWorkerCompleted;
            backgroundWorker.ProgressChanged += OnProgressChanged;
            backgroundWorker.WorkerReportsProgress = true;

            gradientProgressBar.Enabled = true;
            backgroundWorker.RunWorkerAsync();
        }

        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A non-string UserState blanks the label.
            progressMessage.Text = e.UserState as string;
        }

        private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            gradientProgressBar.Enabled = false;
            _lastException = e.Error;
            // Exceptions from the delegate are not rethrown; callers see Cancel and read
            // LastException.
            DialogResult = (LastException != null) ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        #region IWaitStatus Members

        public string Message
        {
            get
            {
                return null;
            }
            set
            {
                // Values set while the worker is not running are ignored, and so are null values.
                if (backgroundWorker.IsBusy)
                {
                    if (value != null)
                    {
                        backgroundWorker.ReportProgress(0, value);
                    }
                }
            }
        }

        #endregion

        #region Windows Form Designer generated code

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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaitMessage));
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.progressMessage = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.gradientProgressBar = new Rentano.Utils.WaitMessage.GradientProgressBar();

            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new System.Drawing.Point(72, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(190, 19);
            this.label1.TabIndex = 5;
            this.label1.Text = "Proszę czekać ...";
            this.label1.UseWaitCursor = true;
            // 
            // progressMessage
            // 
            this.progressMessage.BackColor = System.Drawing.Color.Transparent;
            this.progressMessage.Location = new System.Drawing.Point(72, 44);
            this.progressMessage.Name = "progressMessage";
            this.progressMessage.Size = new System.Drawing.Size(194, 17);
            this.progressMessage.TabIndex = 4;
            this.progressMessage.Text = "Przetwarzanie danych";
            this.progressMessage.UseWaitCursor = true;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(11, 9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(48, 48);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.UseWaitCursor = true;
            // 
            // gradientProgressBar
            // 
            this.gradientProgressBar.BackColor = System.Drawing.Color.Transparent;
            this.gradientProgressBar.Enabled = false;
            this.gradientProgressBar.GradientColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(163)))), ((int)(((byte)(185)))));
            this.gradientProgressBar.GradientColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(238)))), ((int)(((byte)(253)))));
            this.gradientProgressBar.Interval = 30;
            this.gradientProgressBar.Location = new System.Drawing.Point(75, 31);
            this.gradientProgressBar.Name = "gradientProgressBar";
            this.gradientProgressBar.Size = new System.Drawing.Size(191, 5);
            this.gradientProgressBar.Speed = 2;
            this.gradientProgressBar.TabIndex = 1;
            this.gradientProgressBar.Text = "gradientProgressBar1";
            this.gradientProgressBar.UseWaitCursor = true;
            // 
            // WaitMessage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(280, 70);
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.gradientProgressBar);
            this.Controls.Add(this.progressMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitMessage";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TopMost = true;
            this.UseWaitCursor = true;
            this.Shown += new System.EventHandler(OnShown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
