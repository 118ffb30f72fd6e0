/*
 * Saves the form's options to config.ini beside the executable and loads them back, and binds each
 * option checkbox to its tip label and dependent boxes. config.ReadSettings reads the first
 * section of the file through TxtReader and restores the install path, last folder, last map, the
 * tip flag and the checked boxes of each group. If no game folder is known after that, it looks
 * one up in the registry, and it disables two group boxes when none is found. WriteSettings
 * rewrites the file in the same key=value layout, storing each group's checked boxes as a bitmask.
 * CheckBoxData reacts to its checkbox's Checked and Enabled changes by recomputing IsSet, enabling
 * or disabling dependent boxes and refreshing the tip; config reaches these objects by scanning
 * the form's controlTips values.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace w3map_Restorer
{
    public partial class frmMain : Form
    {
        #region Классы, не зависящие от формы. =========================================================================

        /// <summary>
        /// Содержит константы, ограничения, настройки.
        /// </summary>
        private partial class config
        {
            /// <summary>
            /// Written as the section header, but ReadSettings never compares it; it takes whatever
            /// section comes first.
            /// </summary>
            private const string sectionName = "config";
            private const string propertyInstallPath = "InstallPath";
            private const string propertyLastFolder = "LastFolder";
            private const string propertyLastMap = "LastMap";
            private const string propertyShowTips = "ShowTips";
            /// <summary>
            /// Appended directly to the registry path with no separator, so the registry value must
            /// already end with a backslash for the check to succeed.
            /// </summary>
            private const string pathWar3Mpq = "War3.mpq";

            // parent.
            private frmMain mw3;

            public config(frmMain parent)
            {
                // The parent form is the only source of the settings fields, the controlTips
                // dictionary and the group boxes that both methods read and write.
                mw3 = parent;
            }

            /// <summary>
            /// Ищет данные поля по группе и индексу группы (null, если такого поля нет).
            /// </summary>
            private CheckBoxData FindCheckBoxData(modifyGroup group, int groupIndex)
            {
                // Linear scan over every entry; if two entries share a group and index, the first
                // one enumerated wins.
                foreach (CheckBoxData checkBoxData in mw3.controlTips.Values)
                {
                    if (checkBoxData.Group == group && checkBoxData.GroupIndex == groupIndex)
                    {
                        return checkBoxData;
                    }
                }
                return null;
            }

            /// <summary>
            /// Записывает строку группы: имя группы, '=' и маску выбранных полей (бит N - поле с
            /// индексом группы N).
            /// </summary>
            private void WriteSettings_checkBoxGroup(FileStream fileStream, modifyGroup group)
            {
                // C# masks an int shift count to its low five bits, so only group indices 0 to 31
                // map to distinct bits; index 32 would land on bit 0 again.
                int mask = 0;
                byte[] b;

                foreach (CheckBoxData checkBoxData in mw3.controlTips.Values)
                {
                    if (checkBoxData.Group == group && checkBoxData.Box.Checked)
                    {
                        mask |= 1 << checkBoxData.GroupIndex;
                    }
                }
                // Example: Slk boxes with indices 0 and 2 checked and all others clear give the
                // line "Slk=5" followed by CRLF; a group with no checked boxes writes 0.
                b = Encoding.Default.GetBytes(group.ToString() + "=" + mask.ToString() + "\r\n");
                fileStream.Write(b, 0, b.Length);
            }

            /// <summary>
            /// Читает настройки.
            /// </summary>
            public void ReadSettings()
            {
                TxtReader.TxtFile config;
                BitArray bitArray;
                TxtReader.TxtBlock sectionConfig;
                int i;
                string propertyName;
                string propertyValue;
                modifyGroup group;
                int mask;
                int bitIndex;
                CheckBoxData checkBoxData;

                // A missing file skips straight to the registry lookup, so first runs still find
                // the game.
                if (File.Exists(Application.StartupPath + "\\config.ini"))
                {
                    config = TxtReader.ReadTxt(Application.StartupPath + "\\config.ini", Encoding.Default);
                    // An empty or unparsable file produces no sections, and every setting keeps
                    // its current value.
                    if (config.Count > 0)
                    {
                        // Читаем только первую секцию.
                        sectionConfig = config[0];
                        for (i = 0; i < sectionConfig.CountProperties; i++)
                        {
                            propertyName = sectionConfig[i].Name;
                            // Only the first element of the first value of each property is used;
                            // anything after it on the line is ignored.
                            propertyValue = sectionConfig[i][0][0];

                            // Reset for every property so that a non-group key such as LastMap
                            // never reaches the mask decoding below.
                            group = modifyGroup.None;
                            if (propertyName == modifyGroup.Slk.ToString())
                            {
                                group = modifyGroup.Slk;
                            }
                            else if (propertyName == modifyGroup.Script.ToString())
                            {
                                group = modifyGroup.Script;
                            }
                            else if (propertyName == modifyGroup.Other.ToString())
                            {
                                group = modifyGroup.Other;
                            }
                            else if (propertyName == propertyInstallPath)
                            {
                                // The stored path is concatenated with the exe name without a
                                // separator, so it is accepted only when it ends in a backslash;
                                // otherwise InstallPath is left untouched and may be filled from
                                // the registry below.
                                if (File.Exists(propertyValue + "War3.exe"))
                                {
                                    mw3.InstallPath = propertyValue;
                                }
                            }
                            else if (propertyName == propertyLastFolder)
                            {
                                mw3.LastFolder = propertyValue;
                            }
                            else if (propertyName == propertyLastMap)
                            {
                                mw3.PathMap = propertyValue;
                            }
                            else if (propertyName == propertyShowTips)
                            {
                                // Any value other than exactly "1", including an empty one, turns
                                // tips off.
                                mw3.ShowTips = propertyValue == "1";
                            }

                            // Преобразуем групповое значение выбранных полей в строку битов для проверки.
                            if (group != modifyGroup.None)
                            {
                                int.TryParse(propertyValue, out mask);

                                // The stored group value is a 32-bit mask: bit N set means the
                                // checkbox with group index N is checked. Example: "5" sets bits 0
                                // and 2. A value that fails to parse leaves mask at 0, so no box
                                // of that group is checked.
                                bitArray = new BitArray(new int[] { mask });
                                // All 32 bits are tested; set bits with no matching checkbox are
                                // skipped silently, and a negative stored number sets bit 31.
                                for (bitIndex = 0; bitIndex < 32; bitIndex++)
                                {
                                    if (bitArray[bitIndex])
                                    {
                                        checkBoxData = FindCheckBoxData(group, bitIndex);
                                        if (checkBoxData != null)
                                        {
                                            // Setting Checked raises CheckedChanged, so Box_Change
                                            // runs for the box and updates its dependents and tip.
                                            // Boxes are only checked here, never unchecked, so
                                            // boxes already checked before loading stay checked.
                                            checkBoxData.Box.Checked = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Если папка игры не найдена, ищем её в реестре.
                if (mw3.InstallPath == null)
                {
                    // Runs whenever the config file did not supply a usable folder, including when
                    // the file is absent.
                    RegistryKey key;
                    string path;

                    // The 32-bit registry view, on 32-bit and 64-bit Windows alike; when the key
                    // is absent the game is treated as not installed.
                    key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Blizzard Entertainment\Warcraft III");
                    // The registry candidate is validated by War3.mpq, whereas the config
                    // candidate is validated by War3.exe.
                    if (key != null)
                    {
                        path = ((string)key.GetValue(propertyInstallPath));
                        if (path != null)
                        {
                            // Если найденная папка ведёт к игре.
                            if (File.Exists(path + pathWar3Mpq))
                            {
                                mw3.InstallPath = path;
                            }
                        }
                    }
                }

                // Если игра не установлена.
                if (mw3.InstallPath == null)
                {
                    // Блокируем ныне бесполезные кнопки.
                    mw3.grpRestoreFiles.Enabled = false;
                    // Both group boxes stay disabled for the whole session; nothing in this class
                    // enables them again.
                    mw3.grpScriptOptions.Enabled = false;
                }
            }
            /// <summary>
            /// Записывает настройки.
            /// </summary>
            public void WriteSettings()
            {
                // Single bytes written directly, so they assume the default encoding maps these
                // ASCII characters to one byte each.
                const byte bracketLeft = (byte)'[';
                const byte bracketRight = (byte)']';
                const byte bit0 = (byte)'0';
                const byte bit1 = (byte)'1';

                byte[] divider = { 13, 10 };
                System.IO.FileStream fileStream;
                byte[] b;

                // FileMode.Create truncates any existing file, so every key is rewritten on each
                // save; the using block disposes the stream if a write throws.
                using (fileStream = File.Open(Application.StartupPath + "\\config.ini", FileMode.Create))
                {

                // [config]
                fileStream.WriteByte(bracketLeft);
                // The byte count is taken from the string length, which matches only because the
                // key names are plain ASCII; user paths below use the encoded array's own length
                // instead.
                fileStream.Write(Encoding.Default.GetBytes(sectionName), 0, sectionName.Length);
                fileStream.WriteByte(bracketRight);
                fileStream.Write(divider, 0, divider.Length);

                // InstallPath=''
                fileStream.Write(Encoding.Default.GetBytes(propertyInstallPath), 0, propertyInstallPath.Length);
                fileStream.WriteByte(Convert.ToByte('='));
                // A null install path still writes the key with an empty value, so the key is
                // always present in the file.
                if (mw3.InstallPath != null)
                {
                    b = Encoding.Default.GetBytes(mw3.InstallPath);
                    fileStream.Write(b, 0, b.Length);
                }
                fileStream.Write(divider, 0, divider.Length);

                // LastFolder=''
                fileStream.Write(Encoding.Default.GetBytes(propertyLastFolder), 0, propertyLastFolder.Length);
                fileStream.WriteByte(Convert.ToByte('='));
                // LastFolder must not be null here, because Encoding.GetBytes throws on a null
                // string; the same holds for PathMap below.
                b = Encoding.Default.GetBytes(mw3.LastFolder);
                fileStream.Write(b, 0, b.Length);
                fileStream.Write(divider, 0, divider.Length);

                // LastMap=''
                fileStream.Write(Encoding.Default.GetBytes(propertyLastMap), 0, propertyLastMap.Length);
                fileStream.WriteByte(Convert.ToByte('='));
                b = Encoding.Default.GetBytes(mw3.PathMap);
                fileStream.Write(b, 0, b.Length);
                fileStream.Write(divider, 0, divider.Length);

                // Запись данных о выбранных полях для всех групп.
                WriteSettings_checkBoxGroup(fileStream, modifyGroup.Slk);
                // The group lines can appear in any order, since ReadSettings matches each key by
                // name.
                WriteSettings_checkBoxGroup(fileStream, modifyGroup.Script);
                WriteSettings_checkBoxGroup(fileStream, modifyGroup.Other);

                // ShowTips=
                fileStream.Write(Encoding.Default.GetBytes(propertyShowTips), 0, propertyShowTips.Length);
                fileStream.WriteByte(Convert.ToByte('='));
                // The file ends after this single digit with no trailing CRLF.
                if (mw3.ShowTips)
                {
                    fileStream.WriteByte(bit1);
                }
                else
                {
                    fileStream.WriteByte(bit0);
                }

                fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Хранит данные левого поля.
        /// </summary>
        private partial class CheckBoxData
        {
            // parent.
            private frmMain mw3;
            /// <summary>
            /// Backing field for IsLocked; read by the tip logic and by the CheckedChanged handler
            /// to force the box back on.
            /// </summary>
            private bool isLocked;
            /// <summary>
            /// Backing field for IsSet, recomputed on every Checked or Enabled change of the box.
            /// </summary>
            private bool isSet;

            /// <summary>
            /// Проверочное поле.
            /// </summary>
            public CheckBox Box { get; private set; }
            /// <summary>
            /// Группа изменения данных.
            /// </summary>
            public modifyGroup Group { get; private set; }
            /// <summary>
            /// Индекс группы, который определяет используемый метод обработки данных.
            /// </summary>
            public int GroupIndex { get; private set; }

            /// <summary>
            /// Блокировка выбора поля (при выборе поля, так же выберутся связанные с ним поля).
            /// </summary>
            public bool IsLocked
            {
                get
                {
                    return isLocked;
                }
                set
                {
                    // Setting true checks the box, which raises CheckedChanged and runs Box_Change
                    // before SetTip below; setting false does not uncheck the box, it only allows
                    // the user to uncheck it afterwards.
                    isLocked = value;

                    // Если поле заблокировано, всегда выбираем его.
                    if (value)
                    {
                        Box.Checked = true;
                    }

                    SetTip();
                }
            }
            /// <summary>
            /// Данное поле выбрано?
            /// </summary>
            public bool IsSet
            {
                get
                {
                    return isSet;
                }
                set
                {
                    // The public setter lets other code overwrite the value, but the next Checked
                    // or Enabled change recomputes it in Box_Change.
                    isSet = value;
                }
            }
            /// <summary>
            /// Зависимые поля.
            /// </summary>
            public List<CheckBox> DependentBoxes { get; private set; }
            /// <summary>
            /// Вывод подсказок для данного поля.
            /// </summary>
            public Label LabelTip { get; private set; }
            /// <summary>
            /// Информация при отмеченном поле.
            /// </summary>
            public string TipOnSet { get; set; }
            /// <summary>
            /// Изображение при отмеченном поле.
            /// </summary>
            public modifyTipImage TipImageOnSet { get; set; }
            /// <summary>
            /// Информация при неотмеченном поле.
            /// </summary>
            public string TipOnNotSet { get; set; }
            /// <summary>
            /// Изображение при неотмеченном поле.
            /// </summary>
            public modifyTipImage TipImageOnNotSet { get; set; }
            /// <summary>
            /// Информация для деактивированного поля.
            /// </summary>
            public string TipOnDisabled { get; set; }
            /// <summary>
            /// Изображение для деактивированного поля.
            /// </summary>
            public modifyTipImage TipImageOnDisabled { get; set; }
            /// <summary>
            /// Информация для заблокированного поля.
            /// </summary>
            public string TipOnLocked { get; set; }
            /// <summary>
            /// Изображение для заблокированного поля.
            /// </summary>
            public modifyTipImage TipImageOnLocked { get; set; }


            /// <summary>
            /// Связать проверочное поле данными.
            /// </summary>
            /// <param name="parent">Форма, на которой находится проверочное поле.</param>
            /// <param name="chkBox">Проверочное поле.</param>
            /// <param name="labelTip">Поле вывода подсказок.</param>
            /// <param name="group">Группа, обработка которой откорректируется при выборе поля.</param>
            /// <param name="groupIndex">Индекс, определяющий метод обработки данных.</param>
            public CheckBoxData(frmMain parent, CheckBox chkBox, Label labelTip, modifyGroup group, int groupIndex)
            {
                // Each construction subscribes two handlers on chkBox, so wrapping the same
                // checkbox twice would run Box_Change twice per change.
                mw3 = parent;

                Box = chkBox;
                LabelTip = labelTip;

                Group = group;
                GroupIndex = groupIndex;

                // Starts empty; callers fill it, and the list is only applied on the next Checked
                // or Enabled change of this box.
                DependentBoxes = new List<CheckBox>();

                chkBox.CheckedChanged += new EventHandler(Box_CheckedChanged);
                chkBox.EnabledChanged += new EventHandler(Box_EnabledChanged);
            }
            private Bitmap GetInformationImage(modifyTipImage imageType)
            {
                // Maps the enum to one of three shared bitmaps; any other value throws instead of
                // showing no image.
                switch (imageType)
                {
                    case modifyTipImage.None:
                        return tipImageNone;
                    case modifyTipImage.Info:
                        return tipImageInfo;
                    case modifyTipImage.Warning:
                        return tipImageWarning;
                    default:
                        throw new Exception("Неизвестный тип.");
                }
            }

            /// <summary>
            /// Выводит информацию о доступности поля.
            /// </summary>
            public void SetTip()
            {
                // Если поле информации не создано или отключен вывод информации.
                if (LabelTip == null || !mw3.ShowTips)
                {
                    return;
                }

                // Если игра установлена.
                if (mw3.IsGameInstalled)
                {
                    // Если эта кнопка активирована.
                    if (Box.Enabled)
                    {
                        // Если данное поле выбрано.
                        if (Box.Checked)
                        {
                            // Если кнопка заблокирована.
                            if (IsLocked)
                            {
                                if (TipOnLocked != null)
                                {
                                    mw3.toolTipInfo.SetToolTip(LabelTip, TipOnLocked);
                                    LabelTip.Image = GetInformationImage(TipImageOnLocked);
                                    LabelTip.Enabled = true;
                                    return;
                                }
                            }
                            else
                            {
                                if (TipOnSet != null)
                                {
                                    mw3.toolTipInfo.SetToolTip(LabelTip, TipOnSet);
                                    LabelTip.Image = GetInformationImage(TipImageOnSet);
                                    LabelTip.Enabled = true;
                                    return;
                                }
                            }
                        }
                        else if (TipOnNotSet != null)
                        {
                            mw3.toolTipInfo.SetToolTip(LabelTip, TipOnNotSet);
                            LabelTip.Image = GetInformationImage(TipImageOnNotSet);
                            LabelTip.Enabled = true;
                            return;
                        }
                    }
                    else if (TipOnDisabled != null)
                    {
                        mw3.toolTipInfo.SetToolTip(LabelTip, TipOnDisabled);
                        LabelTip.Image = GetInformationImage(TipImageOnDisabled);
                        LabelTip.Enabled = true;
                        return;
                    }
                }
                // Reached when the game is not installed or the matching tip text is null: the
                // image is set to the None bitmap and the label is greyed out.
                LabelTip.Image = GetInformationImage(modifyTipImage.None);
                LabelTip.Enabled = false;
            }

            private void Box_Change()
            {
                // Защита от лишних преобразований и в случае игры, не установленной в системе.
                if (mw3.IsGameInstalled && Box.Enabled && Box.Checked)
                {
                    IsSet = true;
                }
                else
                {
                    IsSet = false;
                }

                foreach (CheckBox x in DependentBoxes)
                {
                    // Changing a dependent's Enabled raises its own EnabledChanged, so a chain of
                    // dependents updates in cascade down the chain.
                    x.Enabled = IsSet;
                }

                SetTip();
            }
            private void Box_EnabledChanged(object sender, EventArgs e)
            {
                // Covers changes made by code, such as disabling this box as a dependent of
                // another, so IsSet follows Enabled as well as Checked.
                Box_Change();
            }
            private void Box_CheckedChanged(object sender, EventArgs e)
            {
                if (IsLocked)
                {
                    // Re-checking raises CheckedChanged again inside this handler. The nested call
                    // finds the box checked and runs Box_Change, and then the outer call runs it
                    // once more, both times with Checked true.
                    Box.Checked = true;
                }

                Box_Change();
            }
        }

        #endregion
    }
}
