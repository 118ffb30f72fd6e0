namespace w3map_Restorer
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblMapName = new System.Windows.Forms.Label();
            this.txtMapName = new System.Windows.Forms.TextBox();
            this.btnOpenMap = new System.Windows.Forms.Button();
            this.txtMapInfo = new System.Windows.Forms.TextBox();
            this.grpRestoreFiles = new System.Windows.Forms.GroupBox();
            this.lblTipFile1 = new System.Windows.Forms.Label();
            this.chkFile1 = new System.Windows.Forms.CheckBox();
            this.lblTipFile2 = new System.Windows.Forms.Label();
            this.chkFile2 = new System.Windows.Forms.CheckBox();
            this.lblTipFile3 = new System.Windows.Forms.Label();
            this.chkFile3 = new System.Windows.Forms.CheckBox();
            this.lblTipFile4 = new System.Windows.Forms.Label();
            this.chkFile4 = new System.Windows.Forms.CheckBox();
            this.lblTipFile5 = new System.Windows.Forms.Label();
            this.chkFile5 = new System.Windows.Forms.CheckBox();
            this.lblTipFile6 = new System.Windows.Forms.Label();
            this.chkFile6 = new System.Windows.Forms.CheckBox();
            this.lblTipFile7 = new System.Windows.Forms.Label();
            this.chkFile7 = new System.Windows.Forms.CheckBox();
            this.grpScriptOptions = new System.Windows.Forms.GroupBox();
            this.lblTipScripts = new System.Windows.Forms.Label();
            this.chkScripts = new System.Windows.Forms.CheckBox();
            this.chkScriptOption1 = new System.Windows.Forms.CheckBox();
            this.chkScriptOption2 = new System.Windows.Forms.CheckBox();
            this.chkScriptOption3 = new System.Windows.Forms.CheckBox();
            this.chkScriptOption4 = new System.Windows.Forms.CheckBox();
            this.chkScriptOption5 = new System.Windows.Forms.CheckBox();
            this.chkScriptOption6 = new System.Windows.Forms.CheckBox();
            this.chkScriptOption7 = new System.Windows.Forms.CheckBox();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.chkOption1 = new System.Windows.Forms.CheckBox();
            this.chkOption2 = new System.Windows.Forms.CheckBox();
            this.lblTipOption3 = new System.Windows.Forms.Label();
            this.chkOption3 = new System.Windows.Forms.CheckBox();
            this.lblTipOption4 = new System.Windows.Forms.Label();
            this.chkOption4 = new System.Windows.Forms.CheckBox();
            this.btnProcess = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.lblOutputPath = new System.Windows.Forms.Label();
            this.txtOutputPath = new System.Windows.Forms.TextBox();
            this.btnOutputBrowse = new System.Windows.Forms.Button();
            this.btnSaveMap = new System.Windows.Forms.Button();
            this.toolTipInfo = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipInfo.ShowAlways = true;
            this.grpRestoreFiles.SuspendLayout();
            this.grpScriptOptions.SuspendLayout();
            this.grpOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblMapName
            // 
            this.lblMapName.Location = new System.Drawing.Point(12, 15);
            this.lblMapName.Name = "lblMapName";
            this.lblMapName.Size = new System.Drawing.Size(60, 13);
            this.lblMapName.Text = "Карта:";
            // 
            // txtMapName
            // 
            this.txtMapName.Location = new System.Drawing.Point(80, 12);
            this.txtMapName.Name = "txtMapName";
            this.txtMapName.ReadOnly = true;
            this.txtMapName.Size = new System.Drawing.Size(496, 20);
            this.txtMapName.TabIndex = 0;
            // 
            // btnOpenMap
            // 
            this.btnOpenMap.Location = new System.Drawing.Point(582, 10);
            this.btnOpenMap.Name = "btnOpenMap";
            this.btnOpenMap.Size = new System.Drawing.Size(126, 23);
            this.btnOpenMap.TabIndex = 1;
            this.btnOpenMap.Text = "Открыть карту…";
            this.btnOpenMap.UseVisualStyleBackColor = true;
            this.btnOpenMap.Click += new System.EventHandler(this.btnOpenMap_Click);
            // 
            // txtMapInfo
            // 
            this.txtMapInfo.Location = new System.Drawing.Point(12, 40);
            this.txtMapInfo.Name = "txtMapInfo";
            this.txtMapInfo.Multiline = true;
            this.txtMapInfo.ReadOnly = true;
            this.txtMapInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMapInfo.Size = new System.Drawing.Size(696, 60);
            this.txtMapInfo.TabIndex = 2;
            // 
            // grpRestoreFiles
            // 
            this.grpRestoreFiles.Controls.Add(this.lblTipFile1);
            this.grpRestoreFiles.Controls.Add(this.chkFile1);
            this.grpRestoreFiles.Controls.Add(this.lblTipFile2);
            this.grpRestoreFiles.Controls.Add(this.chkFile2);
            this.grpRestoreFiles.Controls.Add(this.lblTipFile3);
            this.grpRestoreFiles.Controls.Add(this.chkFile3);
            this.grpRestoreFiles.Controls.Add(this.lblTipFile4);
            this.grpRestoreFiles.Controls.Add(this.chkFile4);
            this.grpRestoreFiles.Controls.Add(this.lblTipFile5);
            this.grpRestoreFiles.Controls.Add(this.chkFile5);
            this.grpRestoreFiles.Controls.Add(this.lblTipFile6);
            this.grpRestoreFiles.Controls.Add(this.chkFile6);
            this.grpRestoreFiles.Controls.Add(this.lblTipFile7);
            this.grpRestoreFiles.Controls.Add(this.chkFile7);
            this.grpRestoreFiles.Location = new System.Drawing.Point(12, 110);
            this.grpRestoreFiles.Name = "grpRestoreFiles";
            this.grpRestoreFiles.Size = new System.Drawing.Size(220, 230);
            this.grpRestoreFiles.TabIndex = 3;
            this.grpRestoreFiles.Text = "Объектные данные";
            // 
            // lblTipFile1
            // 
            this.lblTipFile1.Location = new System.Drawing.Point(8, 24);
            this.lblTipFile1.Name = "lblTipFile1";
            this.lblTipFile1.Size = new System.Drawing.Size(16, 16);
            // 
            // chkFile1
            // 
            this.chkFile1.Location = new System.Drawing.Point(28, 22);
            this.chkFile1.Name = "chkFile1";
            this.chkFile1.Size = new System.Drawing.Size(186, 20);
            this.chkFile1.TabIndex = 4;
            this.chkFile1.Text = "Юниты (war3map.w3u)";
            this.chkFile1.UseVisualStyleBackColor = true;
            // 
            // lblTipFile2
            // 
            this.lblTipFile2.Location = new System.Drawing.Point(8, 52);
            this.lblTipFile2.Name = "lblTipFile2";
            this.lblTipFile2.Size = new System.Drawing.Size(16, 16);
            // 
            // chkFile2
            // 
            this.chkFile2.Location = new System.Drawing.Point(28, 50);
            this.chkFile2.Name = "chkFile2";
            this.chkFile2.Size = new System.Drawing.Size(186, 20);
            this.chkFile2.TabIndex = 5;
            this.chkFile2.Text = "Предметы (war3map.w3t)";
            this.chkFile2.UseVisualStyleBackColor = true;
            // 
            // lblTipFile3
            // 
            this.lblTipFile3.Location = new System.Drawing.Point(8, 80);
            this.lblTipFile3.Name = "lblTipFile3";
            this.lblTipFile3.Size = new System.Drawing.Size(16, 16);
            // 
            // chkFile3
            // 
            this.chkFile3.Location = new System.Drawing.Point(28, 78);
            this.chkFile3.Name = "chkFile3";
            this.chkFile3.Size = new System.Drawing.Size(186, 20);
            this.chkFile3.TabIndex = 6;
            this.chkFile3.Text = "Разрушаемые (war3map.w3b)";
            this.chkFile3.UseVisualStyleBackColor = true;
            // 
            // lblTipFile4
            // 
            this.lblTipFile4.Location = new System.Drawing.Point(8, 108);
            this.lblTipFile4.Name = "lblTipFile4";
            this.lblTipFile4.Size = new System.Drawing.Size(16, 16);
            // 
            // chkFile4
            // 
            this.chkFile4.Location = new System.Drawing.Point(28, 106);
            this.chkFile4.Name = "chkFile4";
            this.chkFile4.Size = new System.Drawing.Size(186, 20);
            this.chkFile4.TabIndex = 7;
            this.chkFile4.Text = "Декорации (war3map.w3d)";
            this.chkFile4.UseVisualStyleBackColor = true;
            // 
            // lblTipFile5
            // 
            this.lblTipFile5.Location = new System.Drawing.Point(8, 136);
            this.lblTipFile5.Name = "lblTipFile5";
            this.lblTipFile5.Size = new System.Drawing.Size(16, 16);
            // 
            // chkFile5
            // 
            this.chkFile5.Location = new System.Drawing.Point(28, 134);
            this.chkFile5.Name = "chkFile5";
            this.chkFile5.Size = new System.Drawing.Size(186, 20);
            this.chkFile5.TabIndex = 8;
            this.chkFile5.Text = "Способности (war3map.w3a)";
            this.chkFile5.UseVisualStyleBackColor = true;
            // 
            // lblTipFile6
            // 
            this.lblTipFile6.Location = new System.Drawing.Point(8, 164);
            this.lblTipFile6.Name = "lblTipFile6";
            this.lblTipFile6.Size = new System.Drawing.Size(16, 16);
            // 
            // chkFile6
            // 
            this.chkFile6.Location = new System.Drawing.Point(28, 162);
            this.chkFile6.Name = "chkFile6";
            this.chkFile6.Size = new System.Drawing.Size(186, 20);
            this.chkFile6.TabIndex = 9;
            this.chkFile6.Text = "Баффы (war3map.w3h)";
            this.chkFile6.UseVisualStyleBackColor = true;
            // 
            // lblTipFile7
            // 
            this.lblTipFile7.Location = new System.Drawing.Point(8, 192);
            this.lblTipFile7.Name = "lblTipFile7";
            this.lblTipFile7.Size = new System.Drawing.Size(16, 16);
            // 
            // chkFile7
            // 
            this.chkFile7.Location = new System.Drawing.Point(28, 190);
            this.chkFile7.Name = "chkFile7";
            this.chkFile7.Size = new System.Drawing.Size(186, 20);
            this.chkFile7.TabIndex = 10;
            this.chkFile7.Text = "Улучшения (war3map.w3q)";
            this.chkFile7.UseVisualStyleBackColor = true;
            // 
            // grpScriptOptions
            // 
            this.grpScriptOptions.Controls.Add(this.lblTipScripts);
            this.grpScriptOptions.Controls.Add(this.chkScripts);
            this.grpScriptOptions.Controls.Add(this.chkScriptOption1);
            this.grpScriptOptions.Controls.Add(this.chkScriptOption2);
            this.grpScriptOptions.Controls.Add(this.chkScriptOption3);
            this.grpScriptOptions.Controls.Add(this.chkScriptOption4);
            this.grpScriptOptions.Controls.Add(this.chkScriptOption5);
            this.grpScriptOptions.Controls.Add(this.chkScriptOption6);
            this.grpScriptOptions.Controls.Add(this.chkScriptOption7);
            this.grpScriptOptions.Location = new System.Drawing.Point(240, 110);
            this.grpScriptOptions.Name = "grpScriptOptions";
            this.grpScriptOptions.Size = new System.Drawing.Size(250, 230);
            this.grpScriptOptions.TabIndex = 11;
            this.grpScriptOptions.Text = "Скрипт";
            // 
            // lblTipScripts
            // 
            this.lblTipScripts.Location = new System.Drawing.Point(8, 24);
            this.lblTipScripts.Name = "lblTipScripts";
            this.lblTipScripts.Size = new System.Drawing.Size(16, 16);
            // 
            // chkScripts
            // 
            this.chkScripts.Location = new System.Drawing.Point(28, 22);
            this.chkScripts.Name = "chkScripts";
            this.chkScripts.Size = new System.Drawing.Size(216, 20);
            this.chkScripts.TabIndex = 12;
            this.chkScripts.Text = "Восстановить war3map.j";
            this.chkScripts.UseVisualStyleBackColor = true;
            // 
            // chkScriptOption1
            // 
            this.chkScriptOption1.Location = new System.Drawing.Point(44, 50);
            this.chkScriptOption1.Name = "chkScriptOption1";
            this.chkScriptOption1.Size = new System.Drawing.Size(200, 20);
            this.chkScriptOption1.TabIndex = 13;
            this.chkScriptOption1.Text = "Восстановить числа";
            this.chkScriptOption1.UseVisualStyleBackColor = true;
            // 
            // chkScriptOption2
            // 
            this.chkScriptOption2.Location = new System.Drawing.Point(44, 75);
            this.chkScriptOption2.Name = "chkScriptOption2";
            this.chkScriptOption2.Size = new System.Drawing.Size(200, 20);
            this.chkScriptOption2.TabIndex = 14;
            this.chkScriptOption2.Text = "Восстановить коды объектов";
            this.chkScriptOption2.UseVisualStyleBackColor = true;
            // 
            // chkScriptOption3
            // 
            this.chkScriptOption3.Location = new System.Drawing.Point(44, 100);
            this.chkScriptOption3.Name = "chkScriptOption3";
            this.chkScriptOption3.Size = new System.Drawing.Size(200, 20);
            this.chkScriptOption3.TabIndex = 15;
            this.chkScriptOption3.Text = "Восстановить строки";
            this.chkScriptOption3.UseVisualStyleBackColor = true;
            // 
            // chkScriptOption4
            // 
            this.chkScriptOption4.Location = new System.Drawing.Point(44, 125);
            this.chkScriptOption4.Name = "chkScriptOption4";
            this.chkScriptOption4.Size = new System.Drawing.Size(200, 20);
            this.chkScriptOption4.TabIndex = 16;
            this.chkScriptOption4.Text = "Переименовать глобальные";
            this.chkScriptOption4.UseVisualStyleBackColor = true;
            // 
            // chkScriptOption5
            // 
            this.chkScriptOption5.Location = new System.Drawing.Point(44, 150);
            this.chkScriptOption5.Name = "chkScriptOption5";
            this.chkScriptOption5.Size = new System.Drawing.Size(200, 20);
            this.chkScriptOption5.TabIndex = 17;
            this.chkScriptOption5.Text = "Переименовать локальные";
            this.chkScriptOption5.UseVisualStyleBackColor = true;
            // 
            // chkScriptOption6
            // 
            this.chkScriptOption6.Location = new System.Drawing.Point(44, 175);
            this.chkScriptOption6.Name = "chkScriptOption6";
            this.chkScriptOption6.Size = new System.Drawing.Size(200, 20);
            this.chkScriptOption6.TabIndex = 18;
            this.chkScriptOption6.Text = "Переименовать функции";
            this.chkScriptOption6.UseVisualStyleBackColor = true;
            // 
            // chkScriptOption7
            // 
            this.chkScriptOption7.Location = new System.Drawing.Point(44, 200);
            this.chkScriptOption7.Name = "chkScriptOption7";
            this.chkScriptOption7.Size = new System.Drawing.Size(200, 20);
            this.chkScriptOption7.TabIndex = 19;
            this.chkScriptOption7.Text = "Показать число вызовов";
            this.chkScriptOption7.UseVisualStyleBackColor = true;
            // 
            // grpOptions
            // 
            this.grpOptions.Controls.Add(this.chkOption1);
            this.grpOptions.Controls.Add(this.chkOption2);
            this.grpOptions.Controls.Add(this.lblTipOption3);
            this.grpOptions.Controls.Add(this.chkOption3);
            this.grpOptions.Controls.Add(this.lblTipOption4);
            this.grpOptions.Controls.Add(this.chkOption4);
            this.grpOptions.Location = new System.Drawing.Point(498, 110);
            this.grpOptions.Name = "grpOptions";
            this.grpOptions.Size = new System.Drawing.Size(210, 230);
            this.grpOptions.TabIndex = 20;
            this.grpOptions.Text = "Прочее";
            // 
            // chkOption1
            // 
            this.chkOption1.Location = new System.Drawing.Point(28, 22);
            this.chkOption1.Name = "chkOption1";
            this.chkOption1.Size = new System.Drawing.Size(176, 20);
            this.chkOption1.TabIndex = 21;
            this.chkOption1.Text = "Удалить SLK-таблицы";
            this.chkOption1.UseVisualStyleBackColor = true;
            // 
            // chkOption2
            // 
            this.chkOption2.Location = new System.Drawing.Point(28, 50);
            this.chkOption2.Name = "chkOption2";
            this.chkOption2.Size = new System.Drawing.Size(176, 20);
            this.chkOption2.TabIndex = 22;
            this.chkOption2.Text = "Сжать архив";
            this.chkOption2.UseVisualStyleBackColor = true;
            // 
            // lblTipOption3
            // 
            this.lblTipOption3.Location = new System.Drawing.Point(8, 80);
            this.lblTipOption3.Name = "lblTipOption3";
            this.lblTipOption3.Size = new System.Drawing.Size(16, 16);
            // 
            // chkOption3
            // 
            this.chkOption3.Location = new System.Drawing.Point(28, 78);
            this.chkOption3.Name = "chkOption3";
            this.chkOption3.Size = new System.Drawing.Size(176, 20);
            this.chkOption3.TabIndex = 23;
            this.chkOption3.Text = "Восстановить war3map.w3i";
            this.chkOption3.UseVisualStyleBackColor = true;
            // 
            // lblTipOption4
            // 
            this.lblTipOption4.Location = new System.Drawing.Point(8, 108);
            this.lblTipOption4.Name = "lblTipOption4";
            this.lblTipOption4.Size = new System.Drawing.Size(16, 16);
            // 
            // chkOption4
            // 
            this.chkOption4.Location = new System.Drawing.Point(28, 106);
            this.chkOption4.Name = "chkOption4";
            this.chkOption4.Size = new System.Drawing.Size(176, 20);
            this.chkOption4.TabIndex = 24;
            this.chkOption4.Text = "Восстановить war3map.wts";
            this.chkOption4.UseVisualStyleBackColor = true;
            // 
            // btnProcess
            // 
            this.btnProcess.Location = new System.Drawing.Point(12, 350);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new System.Drawing.Size(140, 27);
            this.btnProcess.TabIndex = 25;
            this.btnProcess.Text = "Восстановить";
            this.btnProcess.UseVisualStyleBackColor = true;
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(160, 350);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(160, 27);
            this.btnSave.TabIndex = 26;
            this.btnSave.Text = "Сохранить настройки";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(328, 350);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(100, 27);
            this.btnReset.TabIndex = 27;
            this.btnReset.Text = "Сбросить";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // lblOutputPath
            // 
            this.lblOutputPath.Location = new System.Drawing.Point(12, 395);
            this.lblOutputPath.Name = "lblOutputPath";
            this.lblOutputPath.Size = new System.Drawing.Size(84, 13);
            this.lblOutputPath.Text = "Сохранить в:";
            // 
            // txtOutputPath
            // 
            this.txtOutputPath.Location = new System.Drawing.Point(100, 392);
            this.txtOutputPath.Name = "txtOutputPath";
            this.txtOutputPath.Size = new System.Drawing.Size(440, 20);
            this.txtOutputPath.TabIndex = 28;
            // 
            // btnOutputBrowse
            // 
            this.btnOutputBrowse.Location = new System.Drawing.Point(546, 390);
            this.btnOutputBrowse.Name = "btnOutputBrowse";
            this.btnOutputBrowse.Size = new System.Drawing.Size(30, 23);
            this.btnOutputBrowse.TabIndex = 29;
            this.btnOutputBrowse.Text = "…";
            this.btnOutputBrowse.UseVisualStyleBackColor = true;
            this.btnOutputBrowse.Click += new System.EventHandler(this.btnOutputBrowse_Click);
            // 
            // btnSaveMap
            // 
            this.btnSaveMap.Location = new System.Drawing.Point(582, 390);
            this.btnSaveMap.Name = "btnSaveMap";
            this.btnSaveMap.Enabled = false;
            this.btnSaveMap.Size = new System.Drawing.Size(126, 23);
            this.btnSaveMap.TabIndex = 30;
            this.btnSaveMap.Text = "Сохранить карту";
            this.btnSaveMap.UseVisualStyleBackColor = true;
            this.btnSaveMap.Click += new System.EventHandler(this.btnSaveMap_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(720, 425);
            this.Controls.Add(this.btnSaveMap);
            this.Controls.Add(this.btnOutputBrowse);
            this.Controls.Add(this.txtOutputPath);
            this.Controls.Add(this.lblOutputPath);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnProcess);
            this.Controls.Add(this.grpOptions);
            this.Controls.Add(this.grpScriptOptions);
            this.Controls.Add(this.grpRestoreFiles);
            this.Controls.Add(this.txtMapInfo);
            this.Controls.Add(this.btnOpenMap);
            this.Controls.Add(this.txtMapName);
            this.Controls.Add(this.lblMapName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Восстановление карты";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.grpRestoreFiles.ResumeLayout(false);
            this.grpScriptOptions.ResumeLayout(false);
            this.grpOptions.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        internal System.Windows.Forms.Label lblMapName;
        internal System.Windows.Forms.TextBox txtMapName;
        internal System.Windows.Forms.Button btnOpenMap;
        internal System.Windows.Forms.TextBox txtMapInfo;
        internal System.Windows.Forms.GroupBox grpRestoreFiles;
        internal System.Windows.Forms.Label lblTipFile1;
        internal System.Windows.Forms.CheckBox chkFile1;
        internal System.Windows.Forms.Label lblTipFile2;
        internal System.Windows.Forms.CheckBox chkFile2;
        internal System.Windows.Forms.Label lblTipFile3;
        internal System.Windows.Forms.CheckBox chkFile3;
        internal System.Windows.Forms.Label lblTipFile4;
        internal System.Windows.Forms.CheckBox chkFile4;
        internal System.Windows.Forms.Label lblTipFile5;
        internal System.Windows.Forms.CheckBox chkFile5;
        internal System.Windows.Forms.Label lblTipFile6;
        internal System.Windows.Forms.CheckBox chkFile6;
        internal System.Windows.Forms.Label lblTipFile7;
        internal System.Windows.Forms.CheckBox chkFile7;
        internal System.Windows.Forms.GroupBox grpScriptOptions;
        internal System.Windows.Forms.Label lblTipScripts;
        internal System.Windows.Forms.CheckBox chkScripts;
        internal System.Windows.Forms.CheckBox chkScriptOption1;
        internal System.Windows.Forms.CheckBox chkScriptOption2;
        internal System.Windows.Forms.CheckBox chkScriptOption3;
        internal System.Windows.Forms.CheckBox chkScriptOption4;
        internal System.Windows.Forms.CheckBox chkScriptOption5;
        internal System.Windows.Forms.CheckBox chkScriptOption6;
        internal System.Windows.Forms.CheckBox chkScriptOption7;
        internal System.Windows.Forms.GroupBox grpOptions;
        internal System.Windows.Forms.CheckBox chkOption1;
        internal System.Windows.Forms.CheckBox chkOption2;
        internal System.Windows.Forms.Label lblTipOption3;
        internal System.Windows.Forms.CheckBox chkOption3;
        internal System.Windows.Forms.Label lblTipOption4;
        internal System.Windows.Forms.CheckBox chkOption4;
        internal System.Windows.Forms.Button btnProcess;
        internal System.Windows.Forms.Button btnSave;
        internal System.Windows.Forms.Button btnReset;
        internal System.Windows.Forms.Label lblOutputPath;
        internal System.Windows.Forms.TextBox txtOutputPath;
        internal System.Windows.Forms.Button btnOutputBrowse;
        internal System.Windows.Forms.Button btnSaveMap;
        internal System.Windows.Forms.ToolTip toolTipInfo;
    }
}
