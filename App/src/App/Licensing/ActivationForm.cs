/*
 * A WinForms dialog that shows the license held in an AssemblyBlobWriter and lets the user enter a
 * new one. Four content panels share the window. ShowPanel hides all of them, rebuilds the side
 * notes panel, fills the chosen panel's labels from the license and user name, then docks that
 * panel to fill the form. On Load the form sizes itself, builds the panel array that ShowPanel
 * walks, and opens either the license-info panel or the add-license panel, depending on Mode.
 * Parsing builds a new license object of the same runtime type and swaps it in only once it
 * reports Valid.
 */
namespace App.Licensing {
    using System;
    using System.IO;
    using System.Text;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Diagnostics;
    
    /// <summary>
    /// Callers set UserName, Mode, AllowRenewal, WebsiteUrl and IsTrialLicense before the form
    /// loads, because Load and the panel preparation read them. The license field must be non-null
    /// by then, since every ShowPanel call dereferences it through UpdateLicenseNotes.
    /// </summary>
    internal class ActivationForm : System.Windows.Forms.Form {
        
        private System.Windows.Forms.Button maintenanceButton;
        
        private System.Windows.Forms.Button addLicenseButton;
        
        /// <summary>
        /// The designer gives this button DialogResult OK, so a click closes a modal form without a
        /// handler. PrepareLicenseInfoPanel disables it when the license is revoked or past
        /// LastChecked.
        /// </summary>
        internal System.Windows.Forms.Button continueButton;
        
        private System.Windows.Forms.Label titleLabel;
        
        private System.Windows.Forms.Label licenseIdLabel;
        
        private System.Windows.Forms.Label copyrightLabel;
        
        private System.Windows.Forms.Label expiresLabel;
        
        private System.Windows.Forms.Panel licenseInfoPanel;
        
        private System.Windows.Forms.Panel addLicensePanel;
        
        private System.Windows.Forms.Button parseButton;
        
        private System.Windows.Forms.Button pasteButton;
        
        private System.Windows.Forms.Button loadButton;
        
        private System.Windows.Forms.TextBox licenseTextBox;
        
        private System.Windows.Forms.Label instructionsLabel;
        
        private System.Windows.Forms.Button submitLicenseButton;
        
        private System.Windows.Forms.Label parseErrorLabel;
        
        private System.Windows.Forms.Panel licenseAddedPanel;
        
        private System.Windows.Forms.Label thankYouLabel;
        
        private System.Windows.Forms.Label licenseAddedTitleLabel;
        
        /// <summary>
        /// This button has DialogResult OK and also a Click handler that calls Close; either one
        /// ends the dialog.
        /// </summary>
        internal System.Windows.Forms.Button okButton;
        
        private System.Windows.Forms.Label licenseHolderLabel;
        
        private System.Windows.Forms.Button moreInfoButton;
        
        private System.Windows.Forms.Button installOnTrialButton;
        
        private System.Windows.Forms.Panel copyIdPanel;
        
        private System.Windows.Forms.Label licenseDataLabel;
        
        private System.Windows.Forms.Button backToAddButton;
        
        private System.Windows.Forms.Button copyLicenseTextButton;
        
        private System.Windows.Forms.TextBox licenseDataTextBox;
        
        private System.Windows.Forms.Panel licenseNotesPanel;
        
        private System.ComponentModel.IContainer components = null;
        
        private string userName;
        
        /// <summary>
        /// Read only in ActivationForm_Load: ShowLicense opens the license-info panel, and any
        /// other value opens the add-license panel. Changing it after Load has no effect.
        /// </summary>
        private EntryMode mode = EntryMode.ShowLicense;
        
        /// <summary>
        /// Controls whether the install-on-trial button shows each time the add-license panel is
        /// prepared.
        /// </summary>
        private bool allowRenewal = false;
        
        private string websiteUrl = "http://www.fabrikam.example";
        
        /// <summary>
        /// ParseButton_Click replaces this with the newly parsed object once that object reports
        /// Valid, after calling Dispose3 on the old one.
        /// </summary>
        internal AssemblyBlobWriter license;
        
        internal bool isTrialLicense = false;
        
        /// <summary>
        /// Stays null until ActivationForm_Load fills it, so ShowPanel cannot run before Load. The
        /// side notes panel is deliberately left out, so it is never hidden or undocked by panel
        /// switching.
        /// </summary>
        private System.Windows.Forms.Panel[] panels;
        
        /// <summary>
        /// Set only by the more-information button; ActivationForm_Closing reads it to decide
        /// whether to force DialogResult OK.
        /// </summary>
        private bool moreInfoRequested = false;
        
        internal ActivationForm() {
            this.InitializeComponent();
        }
        
        public ActivationForm(AssemblyBlobWriter license) : 
                this() {
            this.license = license;
        }
        
        /// <summary>
        /// KeepValidCharacters keeps only characters found in this string: the ten digits and the
        /// hyphen.
        /// </summary>
        internal static readonly string ValidKeyCharacters = "0123456789-";
        
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if ((components != null)) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// The design-time locations of the four content panels overlap and do not matter at run
        /// time, because ShowPanel docks the visible panel to Fill and hides the rest. All button
        /// and form event handlers are wired here.
        /// </summary>
        private void InitializeComponent() {
            this.licenseNotesPanel = new System.Windows.Forms.Panel();
            this.maintenanceButton = new System.Windows.Forms.Button();
            this.addLicenseButton = new System.Windows.Forms.Button();
            this.continueButton = new System.Windows.Forms.Button();
            this.titleLabel = new System.Windows.Forms.Label();
            this.licenseIdLabel = new System.Windows.Forms.Label();
            this.copyrightLabel = new System.Windows.Forms.Label();
            this.expiresLabel = new System.Windows.Forms.Label();
            this.licenseInfoPanel = new System.Windows.Forms.Panel();
            this.licenseHolderLabel = new System.Windows.Forms.Label();
            this.moreInfoButton = new System.Windows.Forms.Button();
            this.addLicensePanel = new System.Windows.Forms.Panel();
            this.installOnTrialButton = new System.Windows.Forms.Button();
            this.parseErrorLabel = new System.Windows.Forms.Label();
            this.submitLicenseButton = new System.Windows.Forms.Button();
            this.parseButton = new System.Windows.Forms.Button();
            this.pasteButton = new System.Windows.Forms.Button();
            this.loadButton = new System.Windows.Forms.Button();
            this.licenseTextBox = new System.Windows.Forms.TextBox();
            this.instructionsLabel = new System.Windows.Forms.Label();
            this.licenseAddedPanel = new System.Windows.Forms.Panel();
            this.okButton = new System.Windows.Forms.Button();
            this.thankYouLabel = new System.Windows.Forms.Label();
            this.licenseAddedTitleLabel = new System.Windows.Forms.Label();
            this.copyIdPanel = new System.Windows.Forms.Panel();
            this.backToAddButton = new System.Windows.Forms.Button();
            this.copyLicenseTextButton = new System.Windows.Forms.Button();
            this.licenseDataTextBox = new System.Windows.Forms.TextBox();
            this.licenseDataLabel = new System.Windows.Forms.Label();
            this.licenseInfoPanel.SuspendLayout();
            this.addLicensePanel.SuspendLayout();
            this.licenseAddedPanel.SuspendLayout();
            this.copyIdPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // licenseNotesPanel
            // 
            this.licenseNotesPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.licenseNotesPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.licenseNotesPanel.Location = new System.Drawing.Point(0, 0);
            this.licenseNotesPanel.Name = "__panel_licensenotes";
            this.licenseNotesPanel.Size = new System.Drawing.Size(196, 466);
            this.licenseNotesPanel.TabIndex = 3;
            // 
            // maintenanceButton
            // 
            this.maintenanceButton.Location = new System.Drawing.Point(19, 178);
            this.maintenanceButton.Name = "__maintenance";
            this.maintenanceButton.Size = new System.Drawing.Size(150, 29);
            this.maintenanceButton.TabIndex = 1;
            this.maintenanceButton.Text = "&Maintenance";
            this.maintenanceButton.Click += new System.EventHandler(this.MaintenanceButton_Click);
            // 
            // addLicenseButton
            // 
            this.addLicenseButton.Location = new System.Drawing.Point(19, 265);
            this.addLicenseButton.Name = "__add_license";
            this.addLicenseButton.Size = new System.Drawing.Size(150, 29);
            this.addLicenseButton.TabIndex = 2;
            this.addLicenseButton.Text = "&Add License";
            this.addLicenseButton.Click += new System.EventHandler(this.AddLicenseButton_Click);
            // 
            // continueButton
            // 
            this.continueButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.continueButton.Location = new System.Drawing.Point(19, 99);
            this.continueButton.Name = "__ok";
            this.continueButton.Size = new System.Drawing.Size(150, 29);
            this.continueButton.TabIndex = 0;
            this.continueButton.Text = "Ok";
            // 
            // titleLabel
            // 
            this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(15, 10);
            this.titleLabel.Name = "__title";
            this.titleLabel.Size = new System.Drawing.Size(414, 36);
            this.titleLabel.TabIndex = 2;
            this.titleLabel.Text = "Active License";
            // 
            // licenseIdLabel
            // 
            this.licenseIdLabel.Location = new System.Drawing.Point(15, 133);
            this.licenseIdLabel.Name = "__licenseidlabel";
            this.licenseIdLabel.Size = new System.Drawing.Size(411, 39);
            this.licenseIdLabel.TabIndex = 4;
            this.licenseIdLabel.Text = "License ID";
            this.licenseIdLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // copyrightLabel
            // 
            this.copyrightLabel.Location = new System.Drawing.Point(15, 220);
            this.copyrightLabel.Name = "__copyrightholder";
            this.copyrightLabel.Size = new System.Drawing.Size(411, 42);
            this.copyrightLabel.TabIndex = 4;
            this.copyrightLabel.Text = "License ID";
            this.copyrightLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // expiresLabel
            // 
            this.expiresLabel.Location = new System.Drawing.Point(15, 55);
            this.expiresLabel.Name = "__expires";
            this.expiresLabel.Size = new System.Drawing.Size(414, 41);
            this.expiresLabel.TabIndex = 4;
            this.expiresLabel.Text = "Your license will expire on X (XXX days)";
            this.expiresLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // licenseInfoPanel
            // 
            this.licenseInfoPanel.Controls.Add(this.titleLabel);
            this.licenseInfoPanel.Controls.Add(this.expiresLabel);
            this.licenseInfoPanel.Controls.Add(this.maintenanceButton);
            this.licenseInfoPanel.Controls.Add(this.licenseHolderLabel);
            this.licenseInfoPanel.Controls.Add(this.copyrightLabel);
            this.licenseInfoPanel.Controls.Add(this.moreInfoButton);
            this.licenseInfoPanel.Controls.Add(this.addLicenseButton);
            this.licenseInfoPanel.Controls.Add(this.licenseIdLabel);
            this.licenseInfoPanel.Controls.Add(this.continueButton);
            this.licenseInfoPanel.Location = new System.Drawing.Point(230, 27);
            this.licenseInfoPanel.Name = "__panel_licenseid";
            this.licenseInfoPanel.Size = new System.Drawing.Size(446, 390);
            this.licenseInfoPanel.TabIndex = 5;
            // 
            // licenseHolderLabel
            // 
            this.licenseHolderLabel.Location = new System.Drawing.Point(15, 299);
            this.licenseHolderLabel.Name = "label5";
            this.licenseHolderLabel.Size = new System.Drawing.Size(411, 42);
            this.licenseHolderLabel.TabIndex = 4;
            this.licenseHolderLabel.Text = "License ID";
            this.licenseHolderLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // moreInfoButton
            // 
            this.moreInfoButton.Location = new System.Drawing.Point(19, 344);
            this.moreInfoButton.Name = "_more_info";
            this.moreInfoButton.Size = new System.Drawing.Size(150, 29);
            this.moreInfoButton.TabIndex = 3;
            this.moreInfoButton.Text = "More Information";
            this.moreInfoButton.Click += new System.EventHandler(this.MoreInfoButton_Click);
            // 
            // addLicensePanel
            // 
            this.addLicensePanel.Controls.Add(this.installOnTrialButton);
            this.addLicensePanel.Controls.Add(this.parseErrorLabel);
            this.addLicensePanel.Controls.Add(this.submitLicenseButton);
            this.addLicensePanel.Controls.Add(this.parseButton);
            this.addLicensePanel.Controls.Add(this.pasteButton);
            this.addLicensePanel.Controls.Add(this.loadButton);
            this.addLicensePanel.Controls.Add(this.licenseTextBox);
            this.addLicensePanel.Controls.Add(this.instructionsLabel);
            this.addLicensePanel.Location = new System.Drawing.Point(203, 157);
            this.addLicensePanel.Name = "__panel_english_add_license";
            this.addLicensePanel.Size = new System.Drawing.Size(446, 389);
            this.addLicensePanel.TabIndex = 7;
            // 
            // installOnTrialButton
            // 
            this.installOnTrialButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.installOnTrialButton.Location = new System.Drawing.Point(273, 196);
            this.installOnTrialButton.Name = "__install_on_trial_machine";
            this.installOnTrialButton.Size = new System.Drawing.Size(158, 30);
            this.installOnTrialButton.TabIndex = 13;
            this.installOnTrialButton.Text = "Install on trial machine";
            this.installOnTrialButton.Click += new System.EventHandler(this.InstallOnTrialButton_Click);
            // 
            // parseErrorLabel
            // 
            this.parseErrorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.parseErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.parseErrorLabel.Location = new System.Drawing.Point(12, 229);
            this.parseErrorLabel.Name = "__license_parse_error";
            this.parseErrorLabel.Size = new System.Drawing.Size(423, 90);
            this.parseErrorLabel.TabIndex = 10;
            this.parseErrorLabel.Text = "All license information entered here is confidential and never sent to anyone but" +
                " Fabrikam";
            // 
            // submitLicenseButton
            // 
            this.submitLicenseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.submitLicenseButton.Location = new System.Drawing.Point(287, 350);
            this.submitLicenseButton.Name = "_submit_license";
            this.submitLicenseButton.Size = new System.Drawing.Size(148, 27);
            this.submitLicenseButton.TabIndex = 5;
            this.submitLicenseButton.Text = "Submit License";
            this.submitLicenseButton.Click += new System.EventHandler(this.SubmitLicenseButton_Click);
            // 
            // parseButton
            // 
            this.parseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.parseButton.Location = new System.Drawing.Point(11, 197);
            this.parseButton.Name = "_parse";
            this.parseButton.Size = new System.Drawing.Size(149, 29);
            this.parseButton.TabIndex = 3;
            this.parseButton.Text = "&Parse";
            this.parseButton.Click += new System.EventHandler(this.ParseButton_Click);
            // 
            // pasteButton
            // 
            this.pasteButton.Location = new System.Drawing.Point(13, 40);
            this.pasteButton.Name = "_paste";
            this.pasteButton.Size = new System.Drawing.Size(156, 33);
            this.pasteButton.TabIndex = 1;
            this.pasteButton.Text = "Paste";
            this.pasteButton.Click += new System.EventHandler(this.PasteButton_Click);
            // 
            // loadButton
            // 
            this.loadButton.Location = new System.Drawing.Point(175, 40);
            this.loadButton.Name = "_load";
            this.loadButton.Size = new System.Drawing.Size(132, 33);
            this.loadButton.TabIndex = 0;
            this.loadButton.Text = "Load...";
            this.loadButton.Click += new System.EventHandler(this.LoadButton_Click);
            // 
            // licenseTextBox
            // 
            this.licenseTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.licenseTextBox.Location = new System.Drawing.Point(10, 79);
            this.licenseTextBox.Multiline = true;
            this.licenseTextBox.Name = "__text_license";
            this.licenseTextBox.Size = new System.Drawing.Size(421, 112);
            this.licenseTextBox.TabIndex = 2;
            // 
            // instructionsLabel
            // 
            this.instructionsLabel.Location = new System.Drawing.Point(12, 8);
            this.instructionsLabel.Name = "label2";
            this.instructionsLabel.Size = new System.Drawing.Size(429, 29);
            this.instructionsLabel.TabIndex = 4;
            this.instructionsLabel.Text = "Input your license data into the box below";
            // 
            // licenseAddedPanel
            // 
            this.licenseAddedPanel.Controls.Add(this.okButton);
            this.licenseAddedPanel.Controls.Add(this.thankYouLabel);
            this.licenseAddedPanel.Controls.Add(this.licenseAddedTitleLabel);
            this.licenseAddedPanel.Location = new System.Drawing.Point(214, 117);
            this.licenseAddedPanel.Name = "__panel_licenseadded";
            this.licenseAddedPanel.Size = new System.Drawing.Size(464, 299);
            this.licenseAddedPanel.TabIndex = 8;
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(22, 50);
            this.okButton.Name = "__ok_license_added";
            this.okButton.Size = new System.Drawing.Size(150, 29);
            this.okButton.TabIndex = 5;
            this.okButton.Text = "Ok";
            this.okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // thankYouLabel
            // 
            this.thankYouLabel.Location = new System.Drawing.Point(19, 90);
            this.thankYouLabel.Name = "__Thank_you";
            this.thankYouLabel.Size = new System.Drawing.Size(409, 190);
            this.thankYouLabel.TabIndex = 4;
            this.thankYouLabel.Text = "...content...";
            // 
            // licenseAddedTitleLabel
            // 
            this.licenseAddedTitleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.licenseAddedTitleLabel.Location = new System.Drawing.Point(19, 11);
            this.licenseAddedTitleLabel.Name = "__title_license_added";
            this.licenseAddedTitleLabel.Size = new System.Drawing.Size(411, 36);
            this.licenseAddedTitleLabel.TabIndex = 3;
            this.licenseAddedTitleLabel.Text = "Active License";
            this.licenseAddedTitleLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // copyIdPanel
            // 
            this.copyIdPanel.Controls.Add(this.backToAddButton);
            this.copyIdPanel.Controls.Add(this.copyLicenseTextButton);
            this.copyIdPanel.Controls.Add(this.licenseDataTextBox);
            this.copyIdPanel.Controls.Add(this.licenseDataLabel);
            this.copyIdPanel.Location = new System.Drawing.Point(295, 10);
            this.copyIdPanel.Name = "__panel_copy_id_to_clipboard";
            this.copyIdPanel.Size = new System.Drawing.Size(448, 379);
            this.copyIdPanel.TabIndex = 9;
            // 
            // backToAddButton
            // 
            this.backToAddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.backToAddButton.Location = new System.Drawing.Point(289, 341);
            this.backToAddButton.Name = "_back_to_add";
            this.backToAddButton.Size = new System.Drawing.Size(148, 27);
            this.backToAddButton.TabIndex = 6;
            this.backToAddButton.Text = "Submit License";
            this.backToAddButton.Click += new System.EventHandler(this.BackToAddButton_Click);
            // 
            // copyLicenseTextButton
            // 
            this.copyLicenseTextButton.Location = new System.Drawing.Point(8, 97);
            this.copyLicenseTextButton.Name = "__copy_license_id_to_clipboard";
            this.copyLicenseTextButton.Size = new System.Drawing.Size(160, 28);
            this.copyLicenseTextButton.TabIndex = 2;
            this.copyLicenseTextButton.Text = "Copy License Text";
            this.copyLicenseTextButton.Click += new System.EventHandler(this.CopyLicenseTextButton_Click);
            // 
            // licenseDataTextBox
            // 
            this.licenseDataTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.licenseDataTextBox.Location = new System.Drawing.Point(7, 73);
            this.licenseDataTextBox.Name = "_ooof";
            this.licenseDataTextBox.ReadOnly = true;
            this.licenseDataTextBox.Size = new System.Drawing.Size(428, 21);
            this.licenseDataTextBox.TabIndex = 1;
            // 
            // licenseDataLabel
            // 
            this.licenseDataLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.licenseDataLabel.Location = new System.Drawing.Point(6, 15);
            this.licenseDataLabel.Name = "__License_id_to_copy";
            this.licenseDataLabel.Size = new System.Drawing.Size(431, 51);
            this.licenseDataLabel.TabIndex = 0;
            this.licenseDataLabel.Text = "Your License Data";
            // 
            // ActivationForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(834, 466);
            this.Controls.Add(this.copyIdPanel);
            this.Controls.Add(this.licenseInfoPanel);
            this.Controls.Add(this.addLicensePanel);
            this.Controls.Add(this.licenseAddedPanel);
            this.Controls.Add(this.licenseNotesPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "License";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "License Information";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ActivationForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ActivationForm_Closing);
            this.licenseInfoPanel.ResumeLayout(false);
            this.addLicensePanel.ResumeLayout(false);
            this.addLicensePanel.PerformLayout();
            this.licenseAddedPanel.ResumeLayout(false);
            this.copyIdPanel.ResumeLayout(false);
            this.copyIdPanel.PerformLayout();
            this.ResumeLayout(false);
        }
        
        public string UserName {
            get {
                return this.userName;
            }
            set {
                this.userName = value;
            }
        }
        
        /// <summary>
        /// Setting this after the form has loaded changes nothing on screen, because only
        /// ActivationForm_Load reads the field.
        /// </summary>
        public EntryMode Mode {
            get {
                return this.mode;
            }
            set {
                this.mode = value;
            }
        }
        
        public bool AllowRenewal {
            get {
                return this.allowRenewal;
            }
            set {
                this.allowRenewal = value;
            }
        }
        
        public string WebsiteUrl {
            get {
                return this.websiteUrl;
            }
            set {
                this.websiteUrl = value;
            }
        }
        
        /// <summary>
        /// Read by UpdateLicenseNotes: the expiry row is shown only for a trial license that also
        /// has LastChecked.
        /// </summary>
        public bool IsTrialLicense {
            get {
                return this.isTrialLicense;
            }
            set {
                this.isTrialLicense = value;
            }
        }
        
        /// <summary>
        /// Leads to the same add-license panel as the back button on the copy panel.
        /// </summary>
        private void MaintenanceButton_Click(object sender, System.EventArgs e) {
            this.ShowPanel(this.addLicensePanel);
        }
        
        /// <summary>
        /// Notes are refreshed first, so the side panel reflects the current license, including one
        /// just swapped in by parsing.
        /// </summary>
        private void ShowPanel(System.Windows.Forms.Panel panel) {
            this.UpdateLicenseNotes();
            System.Windows.Forms.Panel[] allPanels = this.panels;
            int index = 0;
            // Undocking every panel as well as hiding it keeps only one panel docked to Fill at a
            // time.
            for (; (index < allPanels.Length); index = (index + 1)) {
                System.Windows.Forms.Panel other = allPanels[index];
                other.Visible = false;
                other.Dock = System.Windows.Forms.DockStyle.None;
            }
            // Panels are matched by reference to pick their preparation step. A panel that is not
            // one of these four would be shown without any preparation.
            if (object.ReferenceEquals(panel, this.licenseInfoPanel)) {
                this.PrepareLicenseInfoPanel();
            }
            else {
                if (object.ReferenceEquals(panel, this.addLicensePanel)) {
                    this.PrepareAddLicensePanel();
                }
                else {
                    if (object.ReferenceEquals(panel, this.licenseAddedPanel)) {
                        this.PrepareLicenseAddedPanel();
                    }
                    else {
                        if (object.ReferenceEquals(panel, this.copyIdPanel)) {
                            this.PrepareCopyIdPanel();
                        }
                    }
                }
            }
            panel.Visible = true;
            panel.Dock = System.Windows.Forms.DockStyle.Fill;
            // Applies the new Dock setting immediately, so the newly chosen panel fills the form.
            this.PerformLayout();
        }
        
        /// <summary>
        /// Fills the read-only box that CopyLicenseTextButton_Click copies to the clipboard.
        /// </summary>
        private void PrepareCopyIdPanel() {
            this.licenseDataTextBox.Text = this.license.LicenseText;
        }
        
        private void PrepareLicenseInfoPanel() {
            this.titleLabel.Text = ("Active License - Company: " 
                        + (this.userName + "."));
            this.licenseIdLabel.Text = ("License ID: " 
                        + (this.userName + (". (You can use your SIG setup file" 
                            + ", that was sent to you by mail to reinstall Security Server Edition at any time. Or you can copy your Li" +
                            "cense ID to the clipboard with the button below.)")));
            this.copyrightLabel.Text = ("This software component is produced by Fabrikam and is registered to " + (this.userName + ". © 2011 Fabrikam. All rights reserved."));
            this.licenseHolderLabel.Text = ("License holder: " 
                        + (this.userName + ""));
            // A license that is revoked, or whose LastChecked time is already earlier than now,
            // gets the red warning and a disabled Ok button instead of the expiry text.
            if (((this.license.IsRevoked() != false) 
                        || (System.DateTime.Now > this.license.LastChecked) != false)) {
                this.expiresLabel.Text = ("Your license is no longer valid!" +
                    " You can easily renew it. Please contact Fabrikam.");
                this.expiresLabel.ForeColor = System.Drawing.Color.Red;
                this.continueButton.Enabled = false;
            }
            else {
                this.expiresLabel.Text = ("Your license for " 
                            + (this.userName + "\'s version will expire on YYYY-MM-DD (XXX days)." +
                            " You can always renew it. Please visit http://www.fabrikam.example for more informat" +
                            "ion."));
            }
        }
        
        /// <summary>
        /// Hides any error left over from an earlier parse attempt. The trial button follows
        /// AllowRenewal.
        /// </summary>
        private void PrepareAddLicensePanel() {
            this.instructionsLabel.Text = ("Paste your license data from your email into the text box below to activat" +
                "e your \"" + (this.userName + "\" license for Security."));
            this.parseErrorLabel.Visible = false;
            this.installOnTrialButton.Visible = this.allowRenewal;
        }
        
        private void PrepareLicenseAddedPanel() {
            this.licenseAddedTitleLabel.Text = ("Active License - Company: " 
                        + (this.userName + "."));
            // The thank-you text is shown only when GetFullName returns a non-empty string;
            // otherwise the label is hidden.
            if ((IsNullOrEmpty(this.license.GetFullName()) != true)) {
                this.thankYouLabel.Text = ("Thank you for your support! Your new license is installed and valid. License id:" +
                    " " + this.license.GetFullName());
                this.thankYouLabel.Visible = true;
            }
            else {
                this.thankYouLabel.Visible = false;
            }
        }
        
        /// <summary>
        /// The notes panel stays hidden when the license has no key value, or when it has no limits
        /// and is not a trial license with LastChecked set. Otherwise its rows are cleared and
        /// rebuilt on every call, so repeated panel switches do not stack duplicate rows.
        /// </summary>
        private void UpdateLicenseNotes() {
            if (((this.license.LicenseKeyValue == null) 
                        || ((this.license.LicenseKeyValue == string.Empty) 
                        || ((this.license.HasLimits() != true) 
                        && ((this.isTrialLicense != true) 
                        || (this.license.HasLastChecked != true)))))) {
                this.licenseNotesPanel.Visible = false;
            }
            else {
                this.licenseNotesPanel.Visible = true;
                this.licenseNotesPanel.Controls.Clear();
                if ((this.isTrialLicense != false)) {
                    if ((this.license.HasLastChecked != false)) {
                        // Days are counted between dates only, ignoring time of day. If
                        // LastChecked is ten days after today, daysLeft is 10. Once the date has
                        // passed, the negative value is clamped to 0. The bar's maximum is the day
                        // span from Expiry to LastChecked.
                        System.TimeSpan remaining = (this.license.LastChecked.Date - System.DateTime.Now.Date);
                        int daysLeft = remaining.Days;
                        if ((daysLeft < 0)) {
                            daysLeft = 0;
                        }
                        string expiryText = string.Format("License expires: {0} ({1} days)", this.license.LastChecked.ToString("yyyy-MM-dd"), daysLeft);
                        ProgressRow expiryRow = new ProgressRow(expiryText, daysLeft, (this.license.LastChecked.Date - this.license.Expiry.Date).Days);
                        this.licenseNotesPanel.Controls.Add(expiryRow);
                        expiryRow.Dock = System.Windows.Forms.DockStyle.Top;
                    }
                }
                if ((this.license.HasProductId != false)) {
                    // The shown usage is the limit minus the recorded value, plus one. For
                    // example, ProductId 100 with RecordedProductId 40 gives 61. A negative
                    // difference shows 0. Unlike the two counters below, no cap at the limit is
                    // applied.
                    int usage = (this.license.ProductId - this.license.RecordedProductId);
                    if ((usage < 0)) {
                        usage = 0;
                    }
                    else {
                        usage = (usage + 1);
                    }
                    string usageText = string.Format("Usage per day: {0}/{1}", usage, this.license.ProductId);
                    ProgressRow usageRow = new ProgressRow(usageText, usage, (int)(this.license.ProductId));
                    this.licenseNotesPanel.Controls.Add(usageRow);
                    usageRow.Dock = System.Windows.Forms.DockStyle.Top;
                }
                if ((this.license.HasCount != false)) {
                    // Same pattern, except the plus one is skipped once the value reaches Count.
                    // With Count 10: recorded 3 gives 8, recorded 0 stays 10, and recorded 12
                    // gives -2, clamped to 0.
                    int users = (this.license.Count - this.license.RecordedCount);
                    if ((users < 0)) {
                        users = 0;
                    }
                    else {
                        if ((users < this.license.Count)) {
                            users = (users + 1);
                        }
                    }
                    string usersText = string.Format("Simultaneous users: {0}/{1}", users, this.license.Count);
                    ProgressRow usersRow = new ProgressRow(usersText, users, (int)(this.license.Count));
                    this.licenseNotesPanel.Controls.Add(usersRow);
                    usersRow.Dock = System.Windows.Forms.DockStyle.Top;
                }
                if ((this.license.HasDeviceCount != false)) {
                    // Identical to the users row, but uses DeviceCount and RecordedDeviceCount.
                    // For example, 5 and 1 give 5, because the difference 4 is below 5 and so gets
                    // plus one.
                    int devices = (this.license.DeviceCount - this.license.RecordedDeviceCount);
                    if ((devices < 0)) {
                        devices = 0;
                    }
                    else {
                        if ((devices < this.license.DeviceCount)) {
                            devices = (devices + 1);
                        }
                    }
                    string devicesText = string.Format("Registered users: {0}/{1}", devices, this.license.DeviceCount);
                    ProgressRow devicesRow = new ProgressRow(devicesText, devices, (int)(this.license.DeviceCount));
                    this.licenseNotesPanel.Controls.Add(devicesRow);
                    devicesRow.Dock = System.Windows.Forms.DockStyle.Top;
                }
            }
        }
        
        /// <summary>
        /// Width is the notes panel plus the info panel, and height is the info panel's.
        /// MinimumSize copies the resulting outer Size, so the user cannot shrink the window below
        /// it.
        /// </summary>
        private void ActivationForm_Load(object sender, System.EventArgs e) {
            this.ClientSize = new System.Drawing.Size((this.licenseNotesPanel.Width + this.licenseInfoPanel.Width), this.licenseInfoPanel.Height);
            this.MinimumSize = this.Size;
            // This array must exist before the ShowPanel call below, which iterates it.
            this.panels = new System.Windows.Forms.Panel[] {
                    this.addLicensePanel,
                    this.licenseInfoPanel,
                    this.licenseAddedPanel,
                    this.copyIdPanel};
            this.Text = this.userName;
            if ((this.mode == EntryMode.ShowLicense)) {
                this.ShowPanel(this.licenseInfoPanel);
            }
            else {
                this.ShowPanel(this.addLicensePanel);
            }
        }
        
        /// <summary>
        /// Cancelling the dialog leaves the text box unchanged. Otherwise the whole file replaces
        /// the box's content, and the reader is disposed in the finally block.
        /// </summary>
        private void LoadButton_Click(object sender, System.EventArgs e) {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "License files (*.lic)|*.lic|All files (*.*)|*.*";
            if ((dialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)) {
                System.IO.StreamReader reader = System.IO.File.OpenText(dialog.FileName);
                try {
                    this.licenseTextBox.Text = reader.ReadToEnd();
                }
                finally {
                    if ((reader != null)) {
                        ((System.IDisposable)(reader)).Dispose();
                    }
                }
            }
        }
        
        /// <summary>
        /// With autoConvert true, text formats are converted to plain text. Clipboard data that is
        /// not a string yields null through the as-cast, which empties the box.
        /// </summary>
        private void PasteButton_Click(object sender, System.EventArgs e) {
            System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
            this.licenseTextBox.Text = (data.GetData(System.Windows.Forms.DataFormats.Text, true) as string);
        }
        
        /// <summary>
        /// Every failure inside the try block, including a throw from the license object, ends up
        /// as text in the error label instead of escaping the click handler.
        /// </summary>
        private void ParseButton_Click(object sender, System.EventArgs e) {
            try {
                if ((IsNullOrEmpty(this.licenseTextBox.Text) == true)) {
                    this.parseErrorLabel.Text = "Please enter some license data in the box, before we put them to best use!";
                    this.parseErrorLabel.Visible = true;
                }
                else {
                    if ((IsNullOrEmpty(this.licenseTextBox.Text) != true)) {
                        this.parseErrorLabel.Text = "Checking license file...";
                        // Pumps pending messages so the checking message can repaint before the
                        // activation call, which may take a while.
                        System.Windows.Forms.Application.DoEvents();
                        // The candidate is a fresh instance of the current license's runtime type,
                        // created through its parameterless constructor. It gets seven settings
                        // copied from the current license, so the current object is left untouched
                        // until the candidate proves valid.
                        AssemblyBlobWriter newLicense = ((AssemblyBlobWriter)(System.Activator.CreateInstance(this.license.GetType())));
                        newLicense.Scope = this.license.Scope;
                        newLicense.ProductKey = this.license.ProductKey;
                        newLicense.Notes = this.license.Notes;
                        newLicense.LoadedAssembly = this.license.LoadedAssembly;
                        newLicense.Publisher = this.license.Publisher;
                        newLicense.Email = this.license.Email;
                        newLicense.Name = this.license.Name;
                        // An Outdated result only reports the problem. No swap happens and the
                        // current license stays in place.
                        LoadResult result = newLicense.ActivateWithProduct(this.licenseTextBox.Text, string.Empty);
                        if ((result == LoadResult.Outdated)) {
                            this.parseErrorLabel.Text = "License file is out-of-date or revoked. please contact \"Fabrikam Software Ltd" +
                                "\", for more information about obtaining a new license.";
                            this.parseErrorLabel.Visible = true;
                        }
                        else {
                            // For a PlainKey result, the key is taken from the raw input filtered
                            // to digits and hyphens, so "12-34 ab" becomes "12-34".
                            if ((result == LoadResult.PlainKey)) {
                                newLicense.LicenseKey = KeepValidCharacters(this.licenseTextBox.Text);
                            }
                            // The swap happens before ShowPanel, so PrepareLicenseAddedPanel and
                            // the notes panel read the new license.
                            if ((newLicense.Status == LicenseStatus.Valid)) {
                                this.license.Dispose3();
                                this.license = newLicense;
                            }
                            if ((newLicense.Status != LicenseStatus.Valid)) {
                                string message = ("Your license file could not be parsed." 
                                            + ((newLicense.Status + " - ") + newLicense.Status));
                                // Any error the license object stored for its Origin is added to
                                // the message shown to the user.
                                System.Exception error = newLicense.GetError(newLicense.Origin);
                                if ((error != null)) {
                                    message = (message + (", Error: " + error.Message));
                                }
                                this.parseErrorLabel.Text = ("Sorry: " + message);
                                this.parseErrorLabel.Visible = true;
                            }
                            else {
                                this.ShowPanel(this.licenseAddedPanel);
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex) {
                // Shows the exception's type name and message on separate lines.
                this.parseErrorLabel.Text = (ex.GetType().ToString() + ("\r\n" + ex.Message));
                this.parseErrorLabel.Visible = true;
            }
        }
        
        /// <summary>
        /// Only switches back to the license-info panel; the license was already swapped during
        /// parsing.
        /// </summary>
        private void SubmitLicenseButton_Click(object sender, System.EventArgs e) {
            this.ShowPanel(this.licenseInfoPanel);
        }
        
        private void OkButton_Click(object sender, System.EventArgs e) {
            this.Close();
        }
        
        /// <summary>
        /// The flag stops ActivationForm_Closing from forcing OK. For a modal form closed this way,
        /// DialogResult then stays Cancel, which tells the caller that more information was asked
        /// for.
        /// </summary>
        private void MoreInfoButton_Click(object sender, System.EventArgs e) {
            this.moreInfoRequested = true;
            this.Close();
        }
        
        /// <summary>
        /// Any failure to open the site is swallowed, so the dialog stays open.
        /// </summary>
        private void AddLicenseButton_Click(object sender, System.EventArgs e) {
            try {
                OpenUrl(this.websiteUrl);
            }
            catch {
            }
        }
        
        /// <summary>
        /// Every close path except the more-information button, including the title-bar close,
        /// reports OK to the caller.
        /// </summary>
        private void ActivationForm_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if ((this.moreInfoRequested != true)) {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }
        
        /// <summary>
        /// This button is reachable only when AllowRenewal made it visible in
        /// PrepareAddLicensePanel.
        /// </summary>
        private void InstallOnTrialButton_Click(object sender, System.EventArgs e) {
            this.ShowPanel(this.copyIdPanel);
        }
        
        /// <summary>
        /// Places the license text on the clipboard as plain text only.
        /// </summary>
        private void CopyLicenseTextButton_Click(object sender, System.EventArgs e) {
            System.Windows.Forms.DataObject data = new System.Windows.Forms.DataObject(System.Windows.Forms.DataFormats.Text, this.licenseDataTextBox.Text);
            System.Windows.Forms.Clipboard.SetDataObject(data);
        }
        
        private void BackToAddButton_Click(object sender, System.EventArgs e) {
            this.ShowPanel(this.addLicensePanel);
        }
        
        /// <summary>
        /// True for null or a zero-length array.
        /// </summary>
        internal static bool IsNullOrEmpty(System.Array array) {
            if ((array != null)) {
                return (array.Length == 0);
            }
            return true;
        }
        
        /// <summary>
        /// Only null and "" count as empty; whitespace does not, so " " gives false.
        /// </summary>
        internal static bool IsNullOrEmpty(string text) {
            if ((text != null)) {
                return (text.Length == 0);
            }
            return true;
        }
        
        /// <summary>
        /// Keeps allowed characters in their original order, so "A1-2 3" gives "1-23". A null
        /// argument throws when text.Length is read.
        /// </summary>
        internal static string KeepValidCharacters(string text) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(text.Length);
            System.CharEnumerator enumerator = text.GetEnumerator();
            char ch;
            while (enumerator.MoveNext()) {
                ch = enumerator.Current;
                if ((ValidKeyCharacters.IndexOf(ch) != -1)) {
                    builder.Append(ch);
                }
            }
            return builder.ToString();
        }
        
        /// <summary>
        /// With UseShellExecute set, the operating system opens the URL with its default handler
        /// and the open verb. Exceptions from Process.Start reach the caller, and
        /// AddLicenseButton_Click discards them.
        /// </summary>
        internal static void OpenUrl(string url) {
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(url, string.Empty);
            startInfo.UseShellExecute = true;
            startInfo.Verb = "open";
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Maximized;
            System.Diagnostics.Process.Start(startInfo);
        }
    }
}
