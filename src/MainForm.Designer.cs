namespace Regie_Synchro2
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fichierMainMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFichierRegieNew = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFichierRegieOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFichierRecentRegie = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFichierRegieSave = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFichierRegieSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFichierRegieRenommer = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuFichierFermerRegie = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuMainNumero = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNumeroNew = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNumeroSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNumeroRenommer = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNumeroSave = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuNumeroSupprimer = new System.Windows.Forms.ToolStripMenuItem();
            this.modeMainMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuModeEdition = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuModeSpectacle = new System.Windows.Forms.ToolStripMenuItem();
            this.reglageMainMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReglageAttenteMax = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReglageDossierTravail = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReglagePassword = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReglageOubliPw = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReglageScrollAudio = new System.Windows.Forms.ToolStripMenuItem();
            this.debugModeMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReglageAffichageNormal = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuReglageAffichageDebug = new System.Windows.Forms.ToolStripMenuItem();
            this.maintenanceMainMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuMaintenanceRegies = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuMaintenanceNumeros = new System.Windows.Forms.ToolStripMenuItem();
            this.aideMainMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAideAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAideOpenUsermanual = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAideCheckForUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuAideInstallDriver = new System.Windows.Forms.ToolStripMenuItem();
            this.cMStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.renommerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.supprimerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enregistrertoolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.coupertoolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.collertoolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.cMStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cMenu2_supprimer = new System.Windows.Forms.ToolStripMenuItem();
            this.cMStrip3 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cMenu3SetStartNumero = new System.Windows.Forms.ToolStripMenuItem();
            this.cMenu3DefSuivant = new System.Windows.Forms.ToolStripMenuItem();
            dgv_numero = new System.Windows.Forms.DataGridView();
            this.name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.duration = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.aud_file = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.num_file = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.num_unitag = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgv_lumiere = new System.Windows.Forms.DataGridView();
            this.lum_comm = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.attente = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.lum_time = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.is_bo = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.lum_trig = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lum_dtime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lum_unitag = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btn_Play = new System.Windows.Forms.Button();
            this.btn_Pause = new System.Windows.Forms.Button();
            this.btn_Stop = new System.Windows.Forms.Button();
            this.chkEnchaine = new System.Windows.Forms.CheckBox();
            this.btn_Insert_Lum = new System.Windows.Forms.Button();
            this.btn_Manuel_Lum = new System.Windows.Forms.Button();
            this.btn_Auto_Lum = new System.Windows.Forms.Button();
            this.btn_Retarde_Lum = new System.Windows.Forms.Button();
            this.btn_Premier_Lum = new System.Windows.Forms.Button();
            this.scroll_play = new System.Windows.Forms.HScrollBar();
            this.lab_cpt_regie = new System.Windows.Forms.Label();
            this.lab_cpt_num = new System.Windows.Forms.Label();
            this.tx_regie_duree = new System.Windows.Forms.TextBox();
            this.tx_regie_position = new System.Windows.Forms.TextBox();
            this.tx_regie_restant = new System.Windows.Forms.TextBox();
            this.tx_num_duree = new System.Windows.Forms.TextBox();
            this.tx_num_position = new System.Windows.Forms.TextBox();
            this.tx_num_restant = new System.Windows.Forms.TextBox();
            this.lab_mode = new System.Windows.Forms.Label();
            this.lab_warn_num = new System.Windows.Forms.Label();
            this.lab_warn_regie = new System.Windows.Forms.Label();
            this.pan_if = new System.Windows.Forms.Panel();
            this.lab_if_02 = new System.Windows.Forms.Label();
            this.lab_if_03 = new System.Windows.Forms.Label();
            this.pan_Infos = new System.Windows.Forms.Panel();
            this.tx_Infos = new System.Windows.Forms.TextBox();
            this.btn_Update = new System.Windows.Forms.Button();
            this.tmr_Start = new System.Windows.Forms.Timer(this.components);
            this.tmr_Alive = new System.Windows.Forms.Timer(this.components);
            this.tmr_Cpt = new System.Windows.Forms.Timer(this.components);
            this.tmr_Lumiere = new System.Windows.Forms.Timer(this.components);
            this.tmr_PlayNext = new System.Windows.Forms.Timer(this.components);
            this.tmr_ClignoAttente = new System.Windows.Forms.Timer(this.components);
            this.tmr_Cligno_Enchaine = new System.Windows.Forms.Timer(this.components);
            this.tmr_CheckUpdate = new System.Windows.Forms.Timer(this.components);
            this.tmr_Check_Lumiere = new System.Windows.Forms.Timer(this.components);
            this.tmr_NTP = new System.Windows.Forms.Timer(this.components);
            this.tmr_AutoSave = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1.SuspendLayout();
            this.cMStrip1.SuspendLayout();
            this.cMStrip2.SuspendLayout();
            this.cMStrip3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(dgv_numero)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_lumiere)).BeginInit();
            this.pan_if.SuspendLayout();
            this.pan_Infos.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fichierMainMenuItem,
            this.MenuMainNumero,
            this.modeMainMenuItem,
            this.reglageMainMenuItem,
            this.maintenanceMainMenuItem,
            this.aideMainMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(990, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // fichierMainMenuItem
            // 
            this.fichierMainMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuFichierRegieNew,
            this.MenuFichierRegieOpen,
            this.MenuFichierRecentRegie,
            this.MenuFichierRegieSave,
            this.MenuFichierRegieSaveAs,
            this.MenuFichierRegieRenommer,
            this.MenuFichierFermerRegie});
            this.fichierMainMenuItem.Name = "fichierMainMenuItem";
            this.fichierMainMenuItem.Text = "Fichier";
            // 
            // MenuFichierRegieNew
            // 
            this.MenuFichierRegieNew.Name = "MenuFichierRegieNew";
            this.MenuFichierRegieNew.Text = "Nouvelle régie...";
            this.MenuFichierRegieNew.Click += new System.EventHandler(this.MenuFichierRegieNew_Click);
            // 
            // MenuFichierRegieOpen
            // 
            this.MenuFichierRegieOpen.Name = "MenuFichierRegieOpen";
            this.MenuFichierRegieOpen.Text = "Ouvrir une régie...";
            this.MenuFichierRegieOpen.Click += new System.EventHandler(this.MenuFichierRegieOpen_Click);
            // 
            // MenuFichierRecentRegie
            // 
            this.MenuFichierRecentRegie.Name = "MenuFichierRecentRegie";
            this.MenuFichierRecentRegie.Text = "Régies récentes";
            // 
            // MenuFichierRegieSave
            // 
            this.MenuFichierRegieSave.Name = "MenuFichierRegieSave";
            this.MenuFichierRegieSave.Text = "Enregistrer la régie";
            this.MenuFichierRegieSave.Click += new System.EventHandler(this.MenuFichierRegieSave_Click);
            // 
            // MenuFichierRegieSaveAs
            // 
            this.MenuFichierRegieSaveAs.Name = "MenuFichierRegieSaveAs";
            this.MenuFichierRegieSaveAs.Text = "Enregistrer la régie sous...";
            this.MenuFichierRegieSaveAs.Click += new System.EventHandler(this.MenuFichierRegieSaveAs_Click);
            // 
            // MenuFichierRegieRenommer
            // 
            this.MenuFichierRegieRenommer.Name = "MenuFichierRegieRenommer";
            this.MenuFichierRegieRenommer.Text = "Renommer la régie...";
            this.MenuFichierRegieRenommer.Click += new System.EventHandler(this.MenuFichierRegieRenommer_Click);
            // 
            // MenuFichierFermerRegie
            // 
            this.MenuFichierFermerRegie.Name = "MenuFichierFermerRegie";
            this.MenuFichierFermerRegie.Text = "Fermer la régie";
            this.MenuFichierFermerRegie.Click += new System.EventHandler(this.MenuFichierFermerRegie_Click);
            // 
            // MenuMainNumero
            // 
            this.MenuMainNumero.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuNumeroNew,
            this.MenuNumeroSaveAs,
            this.MenuNumeroRenommer,
            this.MenuNumeroSave,
            this.MenuNumeroSupprimer});
            this.MenuMainNumero.Name = "MenuMainNumero";
            this.MenuMainNumero.Text = "Numéro";
            // 
            // MenuNumeroNew
            // 
            this.MenuNumeroNew.Name = "MenuNumeroNew";
            this.MenuNumeroNew.Text = "Nouveau numéro...";
            this.MenuNumeroNew.Click += new System.EventHandler(this.MenuNumeroNew_Click);
            // 
            // MenuNumeroSaveAs
            // 
            this.MenuNumeroSaveAs.Name = "MenuNumeroSaveAs";
            this.MenuNumeroSaveAs.Text = "Créer une copie du numéro...";
            this.MenuNumeroSaveAs.Click += new System.EventHandler(this.MenuNumeroSaveAs_Click);
            // 
            // MenuNumeroRenommer
            // 
            this.MenuNumeroRenommer.Name = "MenuNumeroRenommer";
            this.MenuNumeroRenommer.Text = "Renommer le numéro...";
            this.MenuNumeroRenommer.Click += new System.EventHandler(this.renommerToolStripMenuItem_Click);
            // 
            // MenuNumeroSave
            // 
            this.MenuNumeroSave.Name = "MenuNumeroSave";
            this.MenuNumeroSave.Text = "Enregistrer le numéro";
            this.MenuNumeroSave.Click += new System.EventHandler(this.enregistrertoolStripMenuItem1_Click);
            // 
            // MenuNumeroSupprimer
            // 
            this.MenuNumeroSupprimer.Name = "MenuNumeroSupprimer";
            this.MenuNumeroSupprimer.Text = "Supprimer le numéro";
            this.MenuNumeroSupprimer.Click += new System.EventHandler(this.supprimerToolStripMenuItem_Click);
            // 
            // modeMainMenuItem
            // 
            this.modeMainMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuModeEdition,
            this.MenuModeSpectacle});
            this.modeMainMenuItem.Name = "modeMainMenuItem";
            this.modeMainMenuItem.Text = "Mode";
            // 
            // MenuModeEdition
            // 
            this.MenuModeEdition.Name = "MenuModeEdition";
            this.MenuModeEdition.Text = "Edition";
            this.MenuModeEdition.Click += new System.EventHandler(this.MenuModeEdition_Click);
            // 
            // MenuModeSpectacle
            // 
            this.MenuModeSpectacle.Name = "MenuModeSpectacle";
            this.MenuModeSpectacle.Text = "Spectacle";
            this.MenuModeSpectacle.Click += new System.EventHandler(this.MenuModeSpectacle_Click);
            // 
            // reglageMainMenuItem
            // 
            this.reglageMainMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuReglageAttenteMax,
            this.MenuReglageDossierTravail,
            this.MenuReglagePassword,
            this.MenuReglageOubliPw,
            this.MenuReglageScrollAudio,
            this.debugModeMenu});
            this.reglageMainMenuItem.Name = "reglageMainMenuItem";
            this.reglageMainMenuItem.Text = "Réglages";
            // 
            // MenuReglageAttenteMax
            // 
            this.MenuReglageAttenteMax.Name = "MenuReglageAttenteMax";
            this.MenuReglageAttenteMax.Text = "Durée maximum des retards...";
            this.MenuReglageAttenteMax.Click += new System.EventHandler(this.MenuReglageAttenteMax_Click);
            // 
            // MenuReglageDossierTravail
            // 
            this.MenuReglageDossierTravail.Name = "MenuReglageDossierTravail";
            this.MenuReglageDossierTravail.Text = "Dossier de travail...";
            this.MenuReglageDossierTravail.Click += new System.EventHandler(this.MenuReglageDossierTravail_Click);
            // 
            // MenuReglagePassword
            // 
            this.MenuReglagePassword.Name = "MenuReglagePassword";
            this.MenuReglagePassword.Text = "Mot de passe...";
            this.MenuReglagePassword.Click += new System.EventHandler(this.MenuReglagePassword_Click);
            // 
            // MenuReglageOubliPw
            // 
            this.MenuReglageOubliPw.Name = "MenuReglageOubliPw";
            this.MenuReglageOubliPw.Text = "Mot de passe oublié...";
            this.MenuReglageOubliPw.Click += new System.EventHandler(this.MenuReglageOubliPw_Click);
            // 
            // MenuReglageScrollAudio
            // 
            this.MenuReglageScrollAudio.CheckOnClick = true;
            this.MenuReglageScrollAudio.Name = "MenuReglageScrollAudio";
            this.MenuReglageScrollAudio.Text = "Verrouiller le défilement audio en spectacle";
            this.MenuReglageScrollAudio.Click += new System.EventHandler(this.MenuReglageScrollAudio_Click);
            // 
            // debugModeMenu
            // 
            this.debugModeMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuReglageAffichageNormal,
            this.MenuReglageAffichageDebug});
            this.debugModeMenu.Name = "debugModeMenu";
            this.debugModeMenu.Text = "Affichage";
            // 
            // MenuReglageAffichageNormal
            // 
            this.MenuReglageAffichageNormal.Name = "MenuReglageAffichageNormal";
            this.MenuReglageAffichageNormal.Text = "Normal";
            this.MenuReglageAffichageNormal.Click += new System.EventHandler(this.MenuReglageAffichageNormal_Click);
            // 
            // MenuReglageAffichageDebug
            // 
            this.MenuReglageAffichageDebug.Name = "MenuReglageAffichageDebug";
            this.MenuReglageAffichageDebug.Text = "Développeur";
            this.MenuReglageAffichageDebug.Click += new System.EventHandler(this.MenuReglageAffichageDebug_Click);
            // 
            // maintenanceMainMenuItem
            // 
            this.maintenanceMainMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuMaintenanceRegies,
            this.MenuMaintenanceNumeros});
            this.maintenanceMainMenuItem.Name = "maintenanceMainMenuItem";
            this.maintenanceMainMenuItem.Text = "Maintenance";
            // 
            // MenuMaintenanceRegies
            // 
            this.MenuMaintenanceRegies.Name = "MenuMaintenanceRegies";
            this.MenuMaintenanceRegies.Text = "Régies...";
            this.MenuMaintenanceRegies.Click += new System.EventHandler(this.MenuMaintenanceRegies_Click);
            // 
            // MenuMaintenanceNumeros
            // 
            this.MenuMaintenanceNumeros.Name = "MenuMaintenanceNumeros";
            this.MenuMaintenanceNumeros.Text = "Numéros...";
            this.MenuMaintenanceNumeros.Click += new System.EventHandler(this.MenuMaintenanceNumeros_Click);
            // 
            // aideMainMenuItem
            // 
            this.aideMainMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuAideAbout,
            this.MenuAideOpenUsermanual,
            this.MenuAideCheckForUpdate,
            this.MenuAideInstallDriver});
            this.aideMainMenuItem.Name = "aideMainMenuItem";
            this.aideMainMenuItem.Text = "Aide";
            // 
            // MenuAideAbout
            // 
            this.MenuAideAbout.Name = "MenuAideAbout";
            this.MenuAideAbout.Text = "À propos...";
            this.MenuAideAbout.Click += new System.EventHandler(this.MenuAideAbout_Click);
            // 
            // MenuAideOpenUsermanual
            // 
            this.MenuAideOpenUsermanual.Name = "MenuAideOpenUsermanual";
            this.MenuAideOpenUsermanual.Text = "Manuel utilisateur";
            this.MenuAideOpenUsermanual.Click += new System.EventHandler(this.MenuAideOpenUsermanual_Click);
            // 
            // MenuAideCheckForUpdate
            // 
            this.MenuAideCheckForUpdate.Name = "MenuAideCheckForUpdate";
            this.MenuAideCheckForUpdate.Text = "Rechercher une mise à jour";
            this.MenuAideCheckForUpdate.Click += new System.EventHandler(this.MenuAideCheckForUpdate_Click);
            // 
            // MenuAideInstallDriver
            // 
            this.MenuAideInstallDriver.Name = "MenuAideInstallDriver";
            this.MenuAideInstallDriver.Text = "Installer le driver de l'interface USB";
            this.MenuAideInstallDriver.Click += new System.EventHandler(this.MenuAideInstallDriver_Click);
            // 
            // cMStrip1
            // 
            this.cMStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.renommerToolStripMenuItem,
            this.supprimerToolStripMenuItem,
            this.enregistrertoolStripMenuItem1,
            this.coupertoolStripMenuItem1,
            this.collertoolStripMenuItem1});
            this.cMStrip1.Name = "cMStrip1";
            // 
            // renommerToolStripMenuItem
            // 
            this.renommerToolStripMenuItem.Name = "renommerToolStripMenuItem";
            this.renommerToolStripMenuItem.Text = "Renommer";
            this.renommerToolStripMenuItem.Click += new System.EventHandler(this.renommerToolStripMenuItem_Click);
            // 
            // supprimerToolStripMenuItem
            // 
            this.supprimerToolStripMenuItem.Name = "supprimerToolStripMenuItem";
            this.supprimerToolStripMenuItem.Text = "Supprimer";
            this.supprimerToolStripMenuItem.Click += new System.EventHandler(this.supprimerToolStripMenuItem_Click);
            // 
            // enregistrertoolStripMenuItem1
            // 
            this.enregistrertoolStripMenuItem1.Name = "enregistrertoolStripMenuItem1";
            this.enregistrertoolStripMenuItem1.Text = "Enregistrer";
            this.enregistrertoolStripMenuItem1.Click += new System.EventHandler(this.enregistrertoolStripMenuItem1_Click);
            // 
            // coupertoolStripMenuItem1
            // 
            this.coupertoolStripMenuItem1.Name = "coupertoolStripMenuItem1";
            this.coupertoolStripMenuItem1.Text = "Couper";
            this.coupertoolStripMenuItem1.Click += new System.EventHandler(this.coupertoolStripMenuItem1_Click);
            // 
            // collertoolStripMenuItem1
            // 
            this.collertoolStripMenuItem1.Name = "collertoolStripMenuItem1";
            this.collertoolStripMenuItem1.Text = "Coller";
            this.collertoolStripMenuItem1.Click += new System.EventHandler(this.collertoolStripMenuItem1_Click);
            // 
            // cMStrip2
            // 
            this.cMStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cMenu2_supprimer});
            this.cMStrip2.Name = "cMStrip2";
            // 
            // cMenu2_supprimer
            // 
            this.cMenu2_supprimer.Name = "cMenu2_supprimer";
            this.cMenu2_supprimer.Text = "Supprimer";
            this.cMenu2_supprimer.Click += new System.EventHandler(this.cMenu2_supprimer_Click);
            // 
            // cMStrip3
            // 
            this.cMStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cMenu3SetStartNumero,
            this.cMenu3DefSuivant});
            this.cMStrip3.Name = "cMStrip3";
            // 
            // cMenu3SetStartNumero
            // 
            this.cMenu3SetStartNumero.Name = "cMenu3SetStartNumero";
            this.cMenu3SetStartNumero.Text = "Définir comme début";
            this.cMenu3SetStartNumero.Click += new System.EventHandler(this.cMenu3SetStartNumero_Click);
            // 
            // cMenu3DefSuivant
            // 
            this.cMenu3DefSuivant.Name = "cMenu3DefSuivant";
            this.cMenu3DefSuivant.Text = "Définir comme suivant";
            this.cMenu3DefSuivant.Click += new System.EventHandler(this.cMenu3DefSuivant_Click);
            // 
            // dgv_numero
            // 
            dgv_numero.AllowDrop = true;
            dgv_numero.AllowUserToAddRows = false;
            dgv_numero.AllowUserToDeleteRows = false;
            dgv_numero.AllowUserToResizeRows = false;
            dgv_numero.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            dgv_numero.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dgv_numero.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.name,
            this.duration,
            this.aud_file,
            this.num_file,
            this.num_unitag});
            dgv_numero.ContextMenuStrip = this.cMStrip1;
            dgv_numero.Location = new System.Drawing.Point(12, 60);
            dgv_numero.Name = "dgv_numero";
            dgv_numero.ReadOnly = true;
            dgv_numero.RowHeadersVisible = false;
            dgv_numero.Size = new System.Drawing.Size(300, 440);
            dgv_numero.TabIndex = 1;
            dgv_numero.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_numero_CellClick);
            dgv_numero.CellStateChanged += new System.Windows.Forms.DataGridViewCellStateChangedEventHandler(this.dgv_numero_CellStateChanged);
            dgv_numero.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgv_numero_DragDrop);
            dgv_numero.DragOver += new System.Windows.Forms.DragEventHandler(this.dgv_numero_DragOver);
            dgv_numero.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_numero_KeyDown);
            dgv_numero.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgv_numero_MouseDown);
            dgv_numero.MouseMove += new System.Windows.Forms.MouseEventHandler(this.dgv_numero_MouseMove);
            // 
            // name
            // 
            this.name.HeaderText = "Numéro";
            this.name.Name = "name";
            this.name.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // duration
            // 
            this.duration.HeaderText = "Durée";
            this.duration.Name = "duration";
            this.duration.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.duration.ValueType = typeof(double);
            // 
            // aud_file
            // 
            this.aud_file.HeaderText = "Fichier audio";
            this.aud_file.Name = "aud_file";
            this.aud_file.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // num_file
            // 
            this.num_file.HeaderText = "Fichier numéro";
            this.num_file.Name = "num_file";
            this.num_file.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // num_unitag
            // 
            this.num_unitag.HeaderText = "Unitag";
            this.num_unitag.Name = "unitag";
            this.num_unitag.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dgv_lumiere
            // 
            this.dgv_lumiere.AllowUserToAddRows = false;
            this.dgv_lumiere.AllowUserToDeleteRows = false;
            this.dgv_lumiere.AllowUserToResizeRows = false;
            this.dgv_lumiere.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_lumiere.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_lumiere.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.lum_comm,
            this.attente,
            this.lum_time,
            this.is_bo,
            this.lum_trig,
            this.lum_dtime,
            this.lum_unitag});
            this.dgv_lumiere.ContextMenuStrip = this.cMStrip2;
            this.dgv_lumiere.Location = new System.Drawing.Point(320, 60);
            this.dgv_lumiere.Name = "dgv_lumiere";
            this.dgv_lumiere.RowHeadersVisible = false;
            this.dgv_lumiere.Size = new System.Drawing.Size(658, 440);
            this.dgv_lumiere.TabIndex = 2;
            this.dgv_lumiere.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_lumiere_CellClick);
            this.dgv_lumiere.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_lumiere_CellEndEdit);
            this.dgv_lumiere.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgv_lumiere_RowsAdded);
            this.dgv_lumiere.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dgv_lumiere_RowsRemoved);
            this.dgv_lumiere.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgv_lumiere_KeyDown);
            // 
            // lum_comm
            // 
            this.lum_comm.FillWeight = 300F;
            this.lum_comm.HeaderText = "Commentaire";
            this.lum_comm.Name = "lum_comm";
            this.lum_comm.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // attente
            // 
            this.attente.HeaderText = "Attente";
            this.attente.Name = "attente";
            // 
            // lum_time
            // 
            this.lum_time.HeaderText = "Temps";
            this.lum_time.Name = "lum_time";
            this.lum_time.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // is_bo
            // 
            this.is_bo.HeaderText = "Blackout";
            this.is_bo.Name = "is_bo";
            // 
            // lum_trig
            // 
            this.lum_trig.HeaderText = "Déclenchement";
            this.lum_trig.Name = "lum_trig";
            this.lum_trig.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lum_dtime
            // 
            this.lum_dtime.HeaderText = "dtime";
            this.lum_dtime.Name = "lum_dtime";
            this.lum_dtime.ReadOnly = true;
            this.lum_dtime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.lum_dtime.ValueType = typeof(double);
            // 
            // lum_unitag
            // 
            this.lum_unitag.HeaderText = "Unitag";
            this.lum_unitag.Name = "unitag";
            this.lum_unitag.ReadOnly = true;
            this.lum_unitag.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // btn_Play
            // 
            this.btn_Play.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_Play.Location = new System.Drawing.Point(12, 508);
            this.btn_Play.Name = "btn_Play";
            this.btn_Play.Size = new System.Drawing.Size(90, 40);
            this.btn_Play.TabIndex = 3;
            this.btn_Play.Text = "Lecture";
            this.btn_Play.UseVisualStyleBackColor = true;
            this.btn_Play.Click += new System.EventHandler(this.btn_Play_Click);
            // 
            // btn_Pause
            // 
            this.btn_Pause.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_Pause.Location = new System.Drawing.Point(108, 508);
            this.btn_Pause.Name = "btn_Pause";
            this.btn_Pause.Size = new System.Drawing.Size(90, 40);
            this.btn_Pause.TabIndex = 4;
            this.btn_Pause.Text = "Pause";
            this.btn_Pause.UseVisualStyleBackColor = true;
            this.btn_Pause.Click += new System.EventHandler(this.btn_Pause_Click);
            // 
            // btn_Stop
            // 
            this.btn_Stop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_Stop.Location = new System.Drawing.Point(204, 508);
            this.btn_Stop.Name = "btn_Stop";
            this.btn_Stop.Size = new System.Drawing.Size(90, 40);
            this.btn_Stop.TabIndex = 5;
            this.btn_Stop.Text = "Stop";
            this.btn_Stop.UseVisualStyleBackColor = true;
            this.btn_Stop.Click += new System.EventHandler(this.btn_Stop_Click);
            // 
            // chkEnchaine
            // 
            this.chkEnchaine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkEnchaine.Checked = true;
            this.chkEnchaine.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkEnchaine.Location = new System.Drawing.Point(12, 554);
            this.chkEnchaine.Name = "chkEnchaine";
            this.chkEnchaine.Size = new System.Drawing.Size(180, 24);
            this.chkEnchaine.TabIndex = 6;
            this.chkEnchaine.Text = "Enchaîner les numéros";
            // 
            // btn_Insert_Lum
            // 
            this.btn_Insert_Lum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_Insert_Lum.Location = new System.Drawing.Point(320, 508);
            this.btn_Insert_Lum.Name = "btn_Insert_Lum";
            this.btn_Insert_Lum.Size = new System.Drawing.Size(90, 40);
            this.btn_Insert_Lum.TabIndex = 7;
            this.btn_Insert_Lum.Text = "Insérer";
            this.btn_Insert_Lum.UseVisualStyleBackColor = true;
            this.btn_Insert_Lum.Click += new System.EventHandler(this.btn_Insert_Lum_Click);
            // 
            // btn_Manuel_Lum
            // 
            this.btn_Manuel_Lum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_Manuel_Lum.Location = new System.Drawing.Point(416, 508);
            this.btn_Manuel_Lum.Name = "btn_Manuel_Lum";
            this.btn_Manuel_Lum.Size = new System.Drawing.Size(90, 40);
            this.btn_Manuel_Lum.TabIndex = 8;
            this.btn_Manuel_Lum.Text = "Manuel";
            this.btn_Manuel_Lum.UseVisualStyleBackColor = true;
            this.btn_Manuel_Lum.Click += new System.EventHandler(this.btn_Manuel_Lum_Click);
            // 
            // btn_Auto_Lum
            // 
            this.btn_Auto_Lum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_Auto_Lum.Location = new System.Drawing.Point(512, 508);
            this.btn_Auto_Lum.Name = "btn_Auto_Lum";
            this.btn_Auto_Lum.Size = new System.Drawing.Size(90, 40);
            this.btn_Auto_Lum.TabIndex = 9;
            this.btn_Auto_Lum.Text = "Automatique";
            this.btn_Auto_Lum.UseVisualStyleBackColor = true;
            this.btn_Auto_Lum.Click += new System.EventHandler(this.btn_Auto_Lum_Click);
            // 
            // btn_Retarde_Lum
            // 
            this.btn_Retarde_Lum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_Retarde_Lum.Location = new System.Drawing.Point(608, 508);
            this.btn_Retarde_Lum.Name = "btn_Retarde_Lum";
            this.btn_Retarde_Lum.Size = new System.Drawing.Size(90, 40);
            this.btn_Retarde_Lum.TabIndex = 10;
            this.btn_Retarde_Lum.Text = "Retard";
            this.btn_Retarde_Lum.UseVisualStyleBackColor = true;
            this.btn_Retarde_Lum.Click += new System.EventHandler(this.btn_Retarde_Lum_Click);
            // 
            // btn_Premier_Lum
            // 
            this.btn_Premier_Lum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_Premier_Lum.Location = new System.Drawing.Point(704, 508);
            this.btn_Premier_Lum.Name = "btn_Premier_Lum";
            this.btn_Premier_Lum.Size = new System.Drawing.Size(90, 40);
            this.btn_Premier_Lum.TabIndex = 11;
            this.btn_Premier_Lum.Text = "Premier";
            this.btn_Premier_Lum.UseVisualStyleBackColor = true;
            this.btn_Premier_Lum.Click += new System.EventHandler(this.btn_Premier_Lum_Click);
            // 
            // scroll_play
            // 
            this.scroll_play.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.scroll_play.LargeChange = 1;
            this.scroll_play.Location = new System.Drawing.Point(320, 556);
            this.scroll_play.Name = "scroll_play";
            this.scroll_play.Size = new System.Drawing.Size(658, 20);
            this.scroll_play.TabIndex = 12;
            this.scroll_play.Scroll += new System.Windows.Forms.ScrollEventHandler(this.ScrollPlayScroll);
            // 
            // lab_cpt_regie
            // 
            this.lab_cpt_regie.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lab_cpt_regie.Location = new System.Drawing.Point(12, 586);
            this.lab_cpt_regie.Name = "lab_cpt_regie";
            this.lab_cpt_regie.Size = new System.Drawing.Size(80, 20);
            this.lab_cpt_regie.Text = "Spectacle";
            // 
            // lab_cpt_num
            // 
            this.lab_cpt_num.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lab_cpt_num.Location = new System.Drawing.Point(12, 612);
            this.lab_cpt_num.Name = "lab_cpt_num";
            this.lab_cpt_num.Size = new System.Drawing.Size(80, 20);
            this.lab_cpt_num.Text = "Numéro";
            // 
            // tx_regie_duree
            // 
            this.tx_regie_duree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tx_regie_duree.Location = new System.Drawing.Point(98, 584);
            this.tx_regie_duree.Name = "tx_regie_duree";
            this.tx_regie_duree.ReadOnly = true;
            this.tx_regie_duree.Size = new System.Drawing.Size(90, 20);
            this.tx_regie_duree.TabStop = false;
            // 
            // tx_regie_position
            // 
            this.tx_regie_position.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tx_regie_position.Location = new System.Drawing.Point(194, 584);
            this.tx_regie_position.Name = "tx_regie_position";
            this.tx_regie_position.ReadOnly = true;
            this.tx_regie_position.Size = new System.Drawing.Size(90, 20);
            this.tx_regie_position.TabStop = false;
            // 
            // tx_regie_restant
            // 
            this.tx_regie_restant.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tx_regie_restant.Location = new System.Drawing.Point(290, 584);
            this.tx_regie_restant.Name = "tx_regie_restant";
            this.tx_regie_restant.ReadOnly = true;
            this.tx_regie_restant.Size = new System.Drawing.Size(90, 20);
            this.tx_regie_restant.TabStop = false;
            // 
            // tx_num_duree
            // 
            this.tx_num_duree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tx_num_duree.Location = new System.Drawing.Point(98, 610);
            this.tx_num_duree.Name = "tx_num_duree";
            this.tx_num_duree.ReadOnly = true;
            this.tx_num_duree.Size = new System.Drawing.Size(90, 20);
            this.tx_num_duree.TabStop = false;
            // 
            // tx_num_position
            // 
            this.tx_num_position.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tx_num_position.Location = new System.Drawing.Point(194, 610);
            this.tx_num_position.Name = "tx_num_position";
            this.tx_num_position.ReadOnly = true;
            this.tx_num_position.Size = new System.Drawing.Size(90, 20);
            this.tx_num_position.TabStop = false;
            // 
            // tx_num_restant
            // 
            this.tx_num_restant.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tx_num_restant.Location = new System.Drawing.Point(290, 610);
            this.tx_num_restant.Name = "tx_num_restant";
            this.tx_num_restant.ReadOnly = true;
            this.tx_num_restant.Size = new System.Drawing.Size(90, 20);
            this.tx_num_restant.TabStop = false;
            // 
            // lab_mode
            // 
            this.lab_mode.Location = new System.Drawing.Point(12, 30);
            this.lab_mode.Name = "lab_mode";
            this.lab_mode.Size = new System.Drawing.Size(100, 24);
            this.lab_mode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lab_warn_num
            // 
            this.lab_warn_num.Location = new System.Drawing.Point(118, 30);
            this.lab_warn_num.Name = "lab_warn_num";
            this.lab_warn_num.Size = new System.Drawing.Size(90, 24);
            this.lab_warn_num.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lab_warn_num.Visible = false;
            // 
            // lab_warn_regie
            // 
            this.lab_warn_regie.Location = new System.Drawing.Point(214, 30);
            this.lab_warn_regie.Name = "lab_warn_regie";
            this.lab_warn_regie.Size = new System.Drawing.Size(90, 24);
            this.lab_warn_regie.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lab_warn_regie.Visible = false;
            // 
            // pan_if
            // 
            this.pan_if.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pan_if.Controls.Add(this.lab_if_02);
            this.pan_if.Controls.Add(this.lab_if_03);
            this.pan_if.Location = new System.Drawing.Point(578, 28);
            this.pan_if.Name = "pan_if";
            this.pan_if.Size = new System.Drawing.Size(400, 28);
            // 
            // lab_if_02
            // 
            this.lab_if_02.Location = new System.Drawing.Point(0, 2);
            this.lab_if_02.Name = "lab_if_02";
            this.lab_if_02.Size = new System.Drawing.Size(140, 24);
            this.lab_if_02.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lab_if_03
            // 
            this.lab_if_03.AutoSize = true;
            this.lab_if_03.Location = new System.Drawing.Point(300, 7);
            this.lab_if_03.Name = "lab_if_03";
            // 
            // pan_Infos
            // 
            this.pan_Infos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pan_Infos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pan_Infos.Controls.Add(this.tx_Infos);
            this.pan_Infos.Controls.Add(this.btn_Update);
            this.pan_Infos.Location = new System.Drawing.Point(558, 576);
            this.pan_Infos.Name = "pan_Infos";
            this.pan_Infos.Size = new System.Drawing.Size(420, 62);
            this.pan_Infos.Visible = false;
            // 
            // tx_Infos
            // 
            this.tx_Infos.Location = new System.Drawing.Point(2, 2);
            this.tx_Infos.Multiline = true;
            this.tx_Infos.Name = "tx_Infos";
            this.tx_Infos.ReadOnly = true;
            this.tx_Infos.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tx_Infos.Size = new System.Drawing.Size(330, 56);
            // 
            // btn_Update
            // 
            this.btn_Update.Enabled = false;
            this.btn_Update.Location = new System.Drawing.Point(338, 16);
            this.btn_Update.Name = "btn_Update";
            this.btn_Update.Size = new System.Drawing.Size(76, 26);
            this.btn_Update.Text = "Installer";
            this.btn_Update.Click += new System.EventHandler(this.Btn_Update_Click);
            // 
            // tmr_Start
            // 
            this.tmr_Start.Enabled = true;
            this.tmr_Start.Interval = 200;
            this.tmr_Start.Tick += new System.EventHandler(this.tmr_Start_Tick);
            // 
            // tmr_Alive
            // 
            this.tmr_Alive.Interval = 1000;
            this.tmr_Alive.Tick += new System.EventHandler(this.tmr_Alive_Tick);
            // 
            // tmr_Cpt
            // 
            this.tmr_Cpt.Enabled = true;
            this.tmr_Cpt.Interval = 500;
            this.tmr_Cpt.Tick += new System.EventHandler(this.tmr_Cpt_Tick);
            // 
            // tmr_Lumiere
            // 
            this.tmr_Lumiere.Interval = 10;
            this.tmr_Lumiere.Tick += new System.EventHandler(this.tmr_Lumiere_Tick);
            // 
            // tmr_PlayNext
            // 
            this.tmr_PlayNext.Interval = 10;
            this.tmr_PlayNext.Tick += new System.EventHandler(this.tmr_PlayNext_Tick);
            // 
            // tmr_ClignoAttente
            // 
            this.tmr_ClignoAttente.Interval = 500;
            this.tmr_ClignoAttente.Tick += new System.EventHandler(this.tmr_Cligno_Attente_Tick);
            // 
            // tmr_Cligno_Enchaine
            // 
            this.tmr_Cligno_Enchaine.Interval = 500;
            this.tmr_Cligno_Enchaine.Tick += new System.EventHandler(this.tmr_Cligno_Enchaine_Tick);
            // 
            // tmr_CheckUpdate
            // 
            this.tmr_CheckUpdate.Interval = 60000;
            this.tmr_CheckUpdate.Tick += new System.EventHandler(this.tmr_CheckUpdate_Tick);
            // 
            // tmr_Check_Lumiere
            // 
            this.tmr_Check_Lumiere.Interval = 100;
            this.tmr_Check_Lumiere.Tick += new System.EventHandler(this.Tmr_Check_Lumiere_Tick);
            // 
            // tmr_NTP
            // 
            this.tmr_NTP.Interval = 10;
            this.tmr_NTP.Tick += new System.EventHandler(this.tmr_NTP_Tick);
            // 
            // tmr_AutoSave
            // 
            this.tmr_AutoSave.Enabled = true;
            this.tmr_AutoSave.Interval = 500;
            this.tmr_AutoSave.Tick += new System.EventHandler(this.Tmr_AutoSave_Tick);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(990, 641);
            this.Controls.Add(dgv_numero);
            this.Controls.Add(this.dgv_lumiere);
            this.Controls.Add(this.btn_Play);
            this.Controls.Add(this.btn_Pause);
            this.Controls.Add(this.btn_Stop);
            this.Controls.Add(this.chkEnchaine);
            this.Controls.Add(this.btn_Insert_Lum);
            this.Controls.Add(this.btn_Manuel_Lum);
            this.Controls.Add(this.btn_Auto_Lum);
            this.Controls.Add(this.btn_Retarde_Lum);
            this.Controls.Add(this.btn_Premier_Lum);
            this.Controls.Add(this.scroll_play);
            this.Controls.Add(this.lab_cpt_regie);
            this.Controls.Add(this.lab_cpt_num);
            this.Controls.Add(this.tx_regie_duree);
            this.Controls.Add(this.tx_regie_position);
            this.Controls.Add(this.tx_regie_restant);
            this.Controls.Add(this.tx_num_duree);
            this.Controls.Add(this.tx_num_position);
            this.Controls.Add(this.tx_num_restant);
            this.Controls.Add(this.lab_mode);
            this.Controls.Add(this.lab_warn_num);
            this.Controls.Add(this.lab_warn_regie);
            this.Controls.Add(this.pan_if);
            this.Controls.Add(this.pan_Infos);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.cMStrip1.ResumeLayout(false);
            this.cMStrip2.ResumeLayout(false);
            this.cMStrip3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(dgv_numero)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_lumiere)).EndInit();
            this.pan_if.ResumeLayout(false);
            this.pan_if.PerformLayout();
            this.pan_Infos.ResumeLayout(false);
            this.pan_Infos.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fichierMainMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuFichierRegieNew;
        private System.Windows.Forms.ToolStripMenuItem MenuFichierRegieSave;
        private System.Windows.Forms.ToolStripMenuItem MenuFichierRegieSaveAs;
        private System.Windows.Forms.ToolStripMenuItem MenuFichierRegieRenommer;
        private System.Windows.Forms.ToolStripMenuItem MenuFichierFermerRegie;
        private System.Windows.Forms.ToolStripMenuItem MenuMainNumero;
        private System.Windows.Forms.ToolStripMenuItem MenuNumeroNew;
        private System.Windows.Forms.ToolStripMenuItem MenuNumeroSaveAs;
        private System.Windows.Forms.ToolStripMenuItem MenuNumeroRenommer;
        private System.Windows.Forms.ToolStripMenuItem MenuNumeroSave;
        private System.Windows.Forms.ToolStripMenuItem MenuNumeroSupprimer;
        private System.Windows.Forms.ToolStripMenuItem MenuModeEdition;
        private System.Windows.Forms.ToolStripMenuItem MenuModeSpectacle;
        private System.Windows.Forms.ToolStripMenuItem reglageMainMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuReglageAttenteMax;
        private System.Windows.Forms.ToolStripMenuItem MenuReglageDossierTravail;
        private System.Windows.Forms.ToolStripMenuItem MenuReglagePassword;
        private System.Windows.Forms.ToolStripMenuItem MenuReglageOubliPw;
        private System.Windows.Forms.ToolStripMenuItem MenuReglageScrollAudio;
        private System.Windows.Forms.ToolStripMenuItem debugModeMenu;
        private System.Windows.Forms.ToolStripMenuItem MenuReglageAffichageNormal;
        private System.Windows.Forms.ToolStripMenuItem MenuReglageAffichageDebug;
        private System.Windows.Forms.ToolStripMenuItem maintenanceMainMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuMaintenanceRegies;
        private System.Windows.Forms.ToolStripMenuItem MenuMaintenanceNumeros;
        private System.Windows.Forms.ToolStripMenuItem aideMainMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MenuAideAbout;
        private System.Windows.Forms.ToolStripMenuItem MenuAideOpenUsermanual;
        private System.Windows.Forms.ToolStripMenuItem MenuAideInstallDriver;
        private System.Windows.Forms.ContextMenuStrip cMStrip1;
        private System.Windows.Forms.ToolStripMenuItem renommerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem supprimerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enregistrertoolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem coupertoolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem collertoolStripMenuItem1;
        private System.Windows.Forms.ContextMenuStrip cMStrip2;
        private System.Windows.Forms.ToolStripMenuItem cMenu2_supprimer;
        private System.Windows.Forms.ContextMenuStrip cMStrip3;
        private System.Windows.Forms.DataGridViewTextBoxColumn name;
        private System.Windows.Forms.DataGridViewTextBoxColumn duration;
        private System.Windows.Forms.DataGridViewTextBoxColumn aud_file;
        private System.Windows.Forms.DataGridViewTextBoxColumn num_file;
        private System.Windows.Forms.DataGridViewTextBoxColumn num_unitag;
        private System.Windows.Forms.DataGridViewTextBoxColumn lum_comm;
        private System.Windows.Forms.DataGridViewCheckBoxColumn attente;
        private System.Windows.Forms.DataGridViewTextBoxColumn lum_time;
        private System.Windows.Forms.DataGridViewCheckBoxColumn is_bo;
        private System.Windows.Forms.DataGridViewTextBoxColumn lum_trig;
        private System.Windows.Forms.DataGridViewTextBoxColumn lum_dtime;
        private System.Windows.Forms.DataGridViewTextBoxColumn lum_unitag;
        private System.Windows.Forms.Button btn_Pause;
        private System.Windows.Forms.Button btn_Stop;
        private System.Windows.Forms.CheckBox chkEnchaine;
        private System.Windows.Forms.Button btn_Insert_Lum;
        private System.Windows.Forms.Label lab_cpt_regie;
        private System.Windows.Forms.Label lab_cpt_num;
        private System.Windows.Forms.TextBox tx_regie_duree;
        private System.Windows.Forms.TextBox tx_regie_position;
        private System.Windows.Forms.TextBox tx_regie_restant;
        private System.Windows.Forms.TextBox tx_num_duree;
        private System.Windows.Forms.TextBox tx_num_position;
        private System.Windows.Forms.TextBox tx_num_restant;
        private System.Windows.Forms.Label lab_mode;
        private System.Windows.Forms.Timer tmr_AutoSave;
    }
}
