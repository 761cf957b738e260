#region usings
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using HERO_UnitText;
#endregion

namespace SelbeBex.Statics
{
    /// <summary>
    /// Restituisce i Path principali utilizzati da HERO.
    /// </summary>
    public static class HEROPath
    {
        /// <summary>
        /// Restituisce il Path in cui HERO salva i dati utilizzati durante le proprie sessioni di lavoro.
        /// </summary>
        public static string HERODataPath
        {
            // Registry.GetValue returns null when the key is missing and returns the default only
            // when the value is missing. An empty stored string comes back as is. Both null and
            // empty fall back to the default below.
            get
            {
                try
                { 
                    string HEROdataPath = "";
                    string dftHEROdataPath = "C:\\HERO_SW\\Data";
                    // The cast throws InvalidCastException if the stored value is not a string,
                    // for example a DWORD. Every access reads the registry again because nothing
                    // is cached.
                    HEROdataPath = (string)Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.LocalMachine.ToString() + "\\Software\\HERO_SW\\Path", "PData", dftHEROdataPath);
                    if (HEROdataPath == null || HEROdataPath == "")
                    {
                        HEROdataPath = dftHEROdataPath;
                    }
                    return HEROdataPath;                    
                }
                catch (Exception ex)
                {
                    throw ex;
                }    
            }
        }

        /// <summary>
        /// Restituisce il Path del file TintWise.exe.
        /// </summary>
        public static string TintWiseExePath
        {
            get
            {
                try
                {
                    string HEROTintWisePath = "";
                    string dftHEROTintWisePath = "C:\\HERO_SW\\Bin\\Main\\Hero_Main.exe";
                    // The registry value "TintWise" names the file, while TintWiseProcessName
                    // below is a fixed constant. A changed registry path does not change the name
                    // IsTintWiseRunning looks for.
                    HEROTintWisePath = (string)Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.LocalMachine.ToString() + "\\Software\\HERO_SW\\Path", "TintWise", dftHEROTintWisePath);
                    if (HEROTintWisePath == null || HEROTintWisePath == "")
                    {
                        HEROTintWisePath = dftHEROTintWisePath;
                    }
                    return HEROTintWisePath;                  
                }
                catch (Exception ex)
                {
                    throw ex;
                }    
            }
        }

        /// <summary>
        /// Restituisce il nome del processo associato all' eseguibile di TintWise.
        /// </summary>
        public static string TintWiseProcessName
        {
            get 
            {
                try
                {
                    // The name has no extension, as IsProcessRunning requires.
                    return ("HERO_Main");                 
                }
                catch (Exception ex)
                {
                    throw ex;
                }    
            }
        }

        /// <summary>
        /// Restituisce il Path del file TintWise.exe.
        /// </summary>
        public static string TintWiseInstanceExePath
        {
            get
            {
                try
                {
                    string HEROTintWisePath = "";
                    string dftHEROTintWisePath = "C:\\HERO_SW\\Bin\\Main\\Hero_TintWise.exe";
                    HEROTintWisePath = (string)Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.LocalMachine.ToString() + "\\Software\\HERO_SW\\Path", "TintWiseInstance", dftHEROTintWisePath);
                    if (HEROTintWisePath == null || HEROTintWisePath == "")
                    {
                        HEROTintWisePath = dftHEROTintWisePath;
                    }
                    return HEROTintWisePath;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il nome del processo associato all' eseguibile di TintWise.
        /// </summary>
        public static string TintWiseInstanceProcessName
        {
            get
            {
                try
                {
                    return ("HERO_TintWise");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il path della directory temporanea utilizzata da HERO per le varie istanze
        /// </summary>
        public static string TintWiseInstanceTempPath
        {
            get
            {
                try
                {
                    // Every path under the temp folder is derived from HERODataPath, so each
                    // access to it reads the registry again.
                    return (System.IO.Path.Combine(HERODataPath, "TWITmp"));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il nome del file di marcatura occupazione istanza
        /// </summary>
        /// <param name="pInstance">indice istanza</param>
        public static string TintWiseInstanceBusyFileName(int pInstance)
        {
            try
            {
                // For example, instance 3 gives "3.bsy".
                return (pInstance.ToString() + ".bsy");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Restituisce il nome del file di marcatura occupazione istanza
        /// </summary>
        public static string TintWiseInstanceBusyFileName()
        {
            try
            {
                // The parameterless overload always means instance 0.
                return (TintWiseInstanceBusyFileName(0));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Restituisce il Path del file di marcatura occupazione istanza
        /// </summary>
        /// <param name="pInstance">indice istanza</param>
        public static string TintWiseInstanceBusyFileFullPath(int pInstance)
        {
            try
            {
                return (System.IO.Path.Combine(TintWiseInstanceTempPath, TintWiseInstanceBusyFileName(pInstance)));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Restituisce il Path del file di marcatura occupazione istanza
        /// </summary>
        public static string TintWiseInstanceBusyFileFullPath()
        {
            try
            {
                return (TintWiseInstanceBusyFileFullPath(0));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Restituisce il nome del file di login del file di marcatura occupazione istanza
        /// </summary>
        public static string TintWiseInstanceLoginFileName
        {
            get
            {
                try
                {
                    return ("login.dat");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        
        /// <summary>
        /// Restituisce il nome del file di licenza del file di marcatura occupazione istanza
        /// </summary>
        public static string TintWiseInstanceLicenseFileName
        {
            get
            {
                try
                {
                    return ("license.dat");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        
        /// <summary>
        /// Restituisce l' estensione dei file dati dell' istanza
        /// </summary>
        public static string TintWiseInstanceDatFileExtension
        {
            get
            {
                try
                {
                    return (".dat");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        
        /// <summary>
        /// Restituisce il Path del file di login del file di marcatura occupazione istanza
        /// </summary>
        public static string TintWiseInstanceLoginFileFullPath
        {            
            get
            {
                try
                {
                    return (System.IO.Path.Combine(TintWiseInstanceTempPath, TintWiseInstanceLoginFileName));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il Path del file di licenza del file di marcatura occupazione istanza
        /// </summary>
        public static string TintWiseInstanceLicenseFileFullPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(TintWiseInstanceTempPath, TintWiseInstanceLicenseFileName));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce l' indice corrente del login dell' istanza
        /// </summary>
        public static int GetCurrentLoginIndex() 
        {
            // 0xffff is the result when the login file is missing, empty or unreadable, or when
            // its first line is not an integer.
            int iResult = 0xffff; //0xffff = 65535            
            try
            {
                string loginFileName = TintWiseInstanceLoginFileFullPath;
                if (System.IO.File.Exists(loginFileName))
                {
                    System.IO.StreamReader sr = new System.IO.StreamReader(loginFileName);
                    if (!sr.EndOfStream)
                    {
                        // Only the first line is used. If it fails to parse, the reader is still
                        // closed below.
                        string lastReadLine = sr.ReadLine();
                        try
                        {
                            // Trim allows surrounding spaces, so " 2 " gives 2. int.Parse uses the
                            // current culture.
                            iResult = int.Parse(lastReadLine.Trim());
                        }
                        catch (Exception) { }
                    }
                    sr.Close();
                }
            }
            catch (Exception) 
            {
                iResult = 0xffff; //0xffff = 65535
            }
            return (iResult);
        }

        /// <summary>
        /// Restituisce il nome del file di marcatura di uscita dall' istanza
        /// </summary>
        public static string TintWiseInstanceExitFileName
        {
            get
            {
                try
                {
                    return ("Exit.cmd");
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il Path del file di marcatura di uscita dall' istanza
        /// </summary>
        public static string TintWiseInstanceExitFileFullPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(TintWiseInstanceTempPath, TintWiseInstanceExitFileName));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il Path della cartella Bin di HERO per le applicazioni a 32 bit.
        /// </summary>
        public static string HEROBinPath
        {
            get
            {
                try
                {
                    string HEROBinpath = "";
                    string dftHEROBinpath = "C:\\HERO_SW\\Bin";
                    HEROBinpath = (string)Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.LocalMachine.ToString() + "\\Software\\HERO_SW\\Path", "PFile", dftHEROBinpath);
                    if (HEROBinpath == null || HEROBinpath == "")
                    {
                        HEROBinpath = dftHEROBinpath;
                    }
                    return HEROBinpath;
                }
                catch (Exception ex)
                {
                    throw ex;
                }    
            }
        }

        /// <summary>
        /// Restituisce il Path della directoy in cui è posizionato il Driver Archimede
        /// </summary>
        public static string TintWiseARCHIDriverPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(HEROPath.HERODataPath, "Driver", "ARCHI"));                   
                }
                catch (Exception ex)
                {
                    throw ex;
                }                
            }
        }

        /// <summary>
        /// Restituisce il Path del file ini di configurazione del driver Archimede
        /// </summary>
        public static string TintWiseARCHIDriverINIConfigurationPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(TintWiseARCHIDriverSettingsPath, "NIT_MLArchimede.INI"));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce la directory in cui sono salvate le impostazioni del Driver Archimede
        /// </summary>
        public static string TintWiseARCHIDriverCalibrationPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(HEROPath.HERODataPath, "Driver", "ARCHI", "CAL"));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce la directory in cui sono salvate le impostazioni del Driver Archimede "locale"
        /// </summary>
        public static string TintWiseARCHIDriverLocalPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(HEROPath.HERODataPath, "Driver", "ARCHI", "Local"));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce la directory in cui sono salvate le impostazioni del Driver Archimede "condivise"
        /// </summary>
        public static string TintWiseARCHIDriverSettingsPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(HEROPath.HERODataPath, "Driver", "ARCHI", "Settings"));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il Path del file ini di configurazione
        /// </summary>
        public static string TintWiseINIConfigurationPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(HEROPath.HERODataPath, "MAIN", "AppData", "NIT_Config.ini"));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce la lingua letta dalla sezione Language del file di configurazione
        /// </summary>
        public static string TintWiseINIConfigurationLanguage
        {
            get
            {
                try
                {
                    string defaultLocale = "";
                    try
                    {
                        // The registry default applies only when the value is absent. A missing
                        // key (null) and an empty string are both turned into "English" below.
                        // Registry errors are swallowed so the INI is still read.
                        defaultLocale =(string)Microsoft.Win32.Registry.GetValue(Microsoft.Win32.Registry.LocalMachine.ToString() + "\\Software\\HERO_SW\\Installation\\MAIN", "Language", "English");
                        if (defaultLocale == null)
                        {
                            defaultLocale = "";
                        }
                    }
                    catch
                    {
                    }
                    if (defaultLocale == "")
                    {
                        defaultLocale = "English";
                    }
                    
                    // A Language entry in the INI always wins. The registry only supplies the
                    // default used when the INI entry is missing.
                    return (INIFile.ReadINIValue(HEROPath.TintWiseINIConfigurationPath, "Settings", "Language", defaultLocale));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                try
                {
                    INIFile.WriteINIValue(HEROPath.TintWiseINIConfigurationPath, "Settings", "Language", value);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce <code>true</code> se il tipo macchina è available
        /// </summary>
        public static bool IsTintWiseINIMachineTypeAvailable
        {
            get
            {
                bool bOk = false;
                try
                {
                    // A missing key reads as "-1" and counts as unavailable. A non-numeric value
                    // also gives false instead of throwing. Zero counts as available.
                    int iType = int.Parse(INIFile.ReadINIValue(HEROPath.TintWiseINIConfigurationPath, "Settings", "eMachineType", "-1"));
                    bOk = (iType >= 0);
                }
                catch { }
                return (bOk);
            }
        }

        /// <summary>
        /// Restituisce il tipo macchina letto dalla sezione Settings del file di configurazione
        /// </summary>
        public static int TintWiseINIMachineType
        {
            get
            {
                try
                {
                    // Unlike IsTintWiseINIMachineTypeAvailable, a missing value reads as 0 and a
                    // non-numeric value throws. Check availability first to tell "unset" apart
                    // from type 0.
                    return (int.Parse(INIFile.ReadINIValue(HEROPath.TintWiseINIConfigurationPath, "Settings", "eMachineType", "0")));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                try
                {
                    INIFile.WriteINIValue(HEROPath.TintWiseINIConfigurationPath, "Settings", "eMachineType", value.ToString());
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce lo stato aggiuntivo di Eureka. Impostato su TRUE l' opzione di Eureka è abilitata
        /// </summary>
        public static bool TintWiseINIIsEureka
        {
            get
            {
                try
                {
                    bool isEureka = false;
                    // This reads the driver INI under TintWiseARCHIDriverSettingsPath, not
                    // TintWiseINIConfigurationPath. Any nonzero integer means true, and
                    // non-numeric text throws FormatException.
                    int iTmpEureka = int.Parse(INIFile.ReadINIValue(HEROPath.TintWiseARCHIDriverINIConfigurationPath, "Parameters", "IsEureka", "0"));
                    if (iTmpEureka != 0)
                    {
                        isEureka = true;
                    }
                    return (isEureka);
                }
                catch (Exception ex)
                {
                    throw ex;
                }  
            }
            set
            {
                try
                {
                    string value2Write = ""; 
                    if (value)
                    {
                        value2Write = "1";
                    }
                    else
                    {
                        value2Write = "0";
                    }
                    // The setter only ever writes "1" or "0".
                    INIFile.WriteINIValue(HEROPath.TintWiseARCHIDriverINIConfigurationPath, "Parameters", "IsEureka", value2Write);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il nome della form considerata di riferimento per tutte le personalizzazioni
        /// </summary>
        public static string TintWiseINIConfigurationFormName
        {
            get
            {
                try
                {
                    return (INIFile.ReadINIValue(HEROPath.TintWiseINIConfigurationPath, "Settings", "FormName", "TintWise"));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            set
            {
                try
                {
                    INIFile.WriteINIValue(HEROPath.TintWiseINIConfigurationPath, "Settings", "FormName", value);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il path della cartella in cui sono presenti le Database Tintometriche disponibili
        /// </summary>
        public static string TintWiseDBPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(HEROPath.HERODataPath, "DB"));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il nome della Database Tintometrica selezionata nel file NIT_AVDB.ini se quest' ultimo esiste.
        /// Altrimenti restituisce una stringa vuota
        /// </summary>
        public static string TintWiseCurrentStandardDBName
        {
            get
            {
                try
                {
                    string result = HEROPath.TintWiseCurrentStandardDBInfo.CurrentDBName;
                    
                    return (result);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce un oggetto StandardDBInfo con le informazioni relative alla Database Tintometrica selezionata nel file NIT_AVDB.ini se quest' ultimo esiste.
        /// </summary>
        public static StandardDBInfo TintWiseCurrentStandardDBInfo
        {
            get
            {
                try
                {
                    // The fields are filled only when every check below passes. An unusable
                    // selection returns the object with its default fields.
                    StandardDBInfo result = new StandardDBInfo();
                   
                    string HDBFileName = System.IO.Path.Combine(HEROPath.TintWiseDBPath, "HDB.ini");
                        
                    int idxMaxCount = 0;
                    try
                    {
                        // Count only acts as a gate: zero, missing or unparsable means no
                        // database. It is not used to bound SelectedIndex.
                        idxMaxCount = int.Parse(INIFile.ReadINIValue(HDBFileName, "Path", "Count", "0"));
                    }
                    catch
                    { 
                    }

                    if (idxMaxCount > 0)
                    {
                        // Dal file NIT_AVDB.ini attingo l' indice selezionato:
                        string DBFileName = System.IO.Path.Combine(HEROPath.TintWiseDBPath, "NIT_AVDB.ini");

                        int currDBIndex = 1;
                        try
                        {
                            // The index is 1-based and selects the section "DB" + index, so 2
                            // reads [DB2]. A missing or unparsable value leaves 1.
                            currDBIndex = int.Parse(INIFile.ReadINIValue(DBFileName, "General", "SelectedIndex", "1"));
                        }
                        catch
                        { 
                        }

                        // Zero or a negative index means no selection.
                        if (currDBIndex > 0)
                        {
                            // Leggo dal file NIT_AVDB.ini il nome del DB corrente (si suppone selezionato dall' utente):
                            string currDBName = INIFile.ReadINIValue(DBFileName, "DB" + currDBIndex.ToString(), "DBName", "");
                                                        
                            // solo se esiste il DB selezionato restituisco il nome:
                            if (currDBName != "")
                            {
                                string dbMainPath = System.IO.Path.Combine(HEROPath.TintWiseDBPath, currDBName, "main.mdb");

                                // A selection counts only if main.mdb exists in the folder named
                                // after the database.
                                if (System.IO.File.Exists(dbMainPath))
                                {
                                    result.CurrentDBName = currDBName;
                                    result.CurrentCustomDBName = INIFile.ReadINIValue(DBFileName, "DB" + currDBIndex.ToString(), "CustomDBName", "");
                                    // The custom path is built from the database name, not from
                                    // CustomDBName.
                                    result.CurrentCustomDBPath = System.IO.Path.Combine(HEROPath.TintWiseCustomDBPath, result.CurrentDBName);
                                    result.CurrentDBDescription = INIFile.ReadINIValue(DBFileName, "DB" + currDBIndex.ToString(), "CompleteDescription", "");
                                    result.GeneralDBPath = HEROPath.TintWiseDBPath;
                                    result.CurrentDBPath = System.IO.Path.Combine(result.GeneralDBPath, result.CurrentDBName);
                                }
                            }
                        }
                    }
                    return (result);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il Path completo della Database Tintometrica selezionata nel file NIT_AVDB.ini se quest' ultimo esiste.
        /// Altrimenti restituisce una stringa vuota
        /// </summary>
        public static string TintWiseCurrentStandardDBPath
        {
            get
            {
                try
                {
                    string result = "";

                    // Each call rebuilds the whole StandardDBInfo. That means reading several INI
                    // files and checking the file system again.
                    string currDBName = HEROPath.TintWiseCurrentStandardDBName;
                    if (currDBName != "")
                    {
                        result = System.IO.Path.Combine(HEROPath.TintWiseDBPath, currDBName);
                    }
                    return (result);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il Path della cartella in cui sono presenti le eventuali Database Tintometriche "custom" disponibili
        /// </summary>
        public static string TintWiseCustomDBPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(HEROPath.HERODataPath, "MAIN", "Custom"));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce il Path della Database Tintometrica "custom" associata a quella selezionata nel file NIT_AVDB.ini se quest' ultimo esiste.
        /// Altrimenti restituisce il Path della cartella delle Database "custom"
        /// </summary>
        public static string TintWiseCurrentCustomDBPath
        {
            get
            {
                try
                {
                    string result = "";
                    string currDBName = HEROPath.TintWiseCurrentStandardDBName;
                    if (currDBName != "")
                    {
                        result = System.IO.Path.Combine(HEROPath.TintWiseCustomDBPath, currDBName);
                    }
                    else 
                    {
                        // With no selection, the custom root folder itself is returned.
                        // GetTintWiseUnitList then looks for CustomData.mdb directly in that
                        // folder.
                        result = HEROPath.TintWiseCustomDBPath;
                    }
                    return (result);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Restituisce la cartella dati del percorso in cui HERO salva i dati utilizzati durante le proprie sessioni di lavoro associati a CaseTinter.
        /// </summary>
        public static string CTXDataPath
        {
            get 
            {
                try
                {
                    return (System.IO.Path.Combine(HEROPath.HERODataPath, "CTX"));                  
                }
                catch (Exception ex)
                {
                    throw ex;
                }    
            }
        }

        /// <summary>
        /// Restituisce il percorso completo della cartella del percorso in cui HERO salva i dati utilizzati durante le proprie sessioni di lavoro associati a CaseTinterExpress.
        /// </summary>
        public static string CTXSettingsDataPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(CTXDataPath, "Settings"));                    
                }
                catch (Exception ex)
                {
                    throw ex;
                }    
            }
        }

        /// <summary>
        /// Restituisce il nome del file xml delle impostazioni utilizzate da CaseTinter Express
        /// </summary>
        public static string CTXXmlSettingsFileName
        {
            get
            {
                try
                {
                    return ("CTXSettings.xml");                    
                }
                catch (Exception ex)
                {
                    throw ex;
                }    
            }
        }

        /// <summary>
        /// Restituisce il nome del file xml utilizzato da CaseTinter Express per salvare le liste di agitazione
        /// </summary>
        public static string CTXXmlAgitationProgramListFileName
        {
            get
            {
                try
                {
                    return ("CTXAgPrgs.xml");                    
                }
                catch (Exception ex)
                {
                    throw ex;
                }    
            }
        }

        /// <summary>
        /// Restituisce la cartella dati del percorso in cui HERO salva le code di lavoro associate a CaseTinter.
        /// </summary>
        public static string CTXQueueDataPath
        {
            get
            {
                try
                {
                    return (System.IO.Path.Combine(CTXDataPath, "Queue"));                    
                }
                catch (Exception ex)
                {
                    throw ex;
                }    
            }
        }
        #region functions

        /// <summary>
        /// Restituisce l' identificativo delle unità di misura di TintWise
        /// </summary>
        public static GetTintWiseUnitIdSettingsResult GetTintWiseUnitID()
        {
            try
            {
                GetTintWiseUnitIdSettingsResult result = new GetTintWiseUnitIdSettingsResult();
                string iniFileName = HEROPath.TintWiseINIConfigurationPath;
                // If the INI file is missing, every ID keeps the default set by
                // GetTintWiseUnitIdSettingsResult. If the file exists, a missing key gives 0 and a
                // non-numeric value throws.
                if (System.IO.File.Exists(iniFileName))
                {
                    result.ComponentsID = int.Parse(INIFile.ReadINIValue(iniFileName, "Units", "Components", "0"));
                    result.BasesID = int.Parse(INIFile.ReadINIValue(iniFileName, "Units", "Bases", "0"));
                    result.CanisterLevelID = int.Parse(INIFile.ReadINIValue(iniFileName, "Units", "Levels", "0"));
                    result.CanisterFillUpID = int.Parse(INIFile.ReadINIValue(iniFileName, "Units", "Fill", "0"));
                    result.CanisterCapacityID = int.Parse(INIFile.ReadINIValue(iniFileName, "Units", "Capacity", "0"));
                }
                return (result);                
            }
            catch (Exception ex)
            {
                throw ex;
            }    
        }

        /// <summary>
        /// Restituisce le unità di misura impostate in TintWise
        /// </summary>
        public static GetTintWiseUnitSettingsResult GetTintWiseUnitSettings()
        {
            try
            {
                GetTintWiseUnitSettingsResult result = new GetTintWiseUnitSettingsResult();
                GetTintWiseUnitIdSettingsResult idSettings = HEROPath.GetTintWiseUnitID();
                List<Unit> ulist = HEROPath.GetTintWiseUnitList();
                // Several settings can share one ID and then point to the same Unit. A setting
                // whose ID is not in the list is never assigned here.
                for (int i = 0; i < ulist.Count; i++)
                {
                    if (ulist[i].ID == idSettings.ComponentsID)
                    {
                        result.ComponentsUnit = ulist[i];
                    }
                    if (ulist[i].ID == idSettings.BasesID)
                    {
                        result.BasesUnit = ulist[i];
                    }
                    if (ulist[i].ID == idSettings.CanisterLevelID)
                    {
                        result.CanisterLevelUnit = ulist[i];
                    }
                    if (ulist[i].ID == idSettings.CanisterFillUpID)
                    {
                        result.CanisterFillUpUnit = ulist[i];
                    }
                    if (ulist[i].ID == idSettings.CanisterCapacityID)
                    {
                        result.CanisterCapacityUnit = ulist[i];
                    }                    
                }
                return (result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Restituisce l' elenco delle unità di misura  di TintWise
        /// </summary>
        public static List<Unit> GetTintWiseUnitList()
        {
            try
            {
                List<Unit> result = new List<Unit>();
                string customDB = System.IO.Path.Combine(HEROPath.TintWiseCurrentCustomDBPath, "CustomData.mdb");
                if (System.IO.File.Exists(customDB))
                {
                    
                    // The Jet 4.0 OLE DB provider is 32-bit only, so this connection opens only in
                    // a 32-bit process.
                    string connString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + customDB
                                        + ";Persist Security Info=False";
                    OleDbConnection DBConnection = new OleDbConnection(connString);
                    // A failure to open propagates to the caller. Once the connection is open,
                    // query errors are swallowed and the connection is still closed.
                    DBConnection.Open();
                    try
                    {                        
                        OleDbCommand DBCommand = new OleDbCommand(@"Select * from Units order by ID", DBConnection);
                        OleDbDataReader DrDB = DBCommand.ExecuteReader();
                        while (DrDB.Read())
                        {
                            try
                            {
                                // Each cast needs the exact column type: ID as Int32 widened to
                                // long, Factor as double, Decimals as int, byWeight as bool. A row
                                // with DBNull or another type throws and is skipped. Decimals is
                                // passed for both decimals arguments.
                                Unit uObject = new Unit((long)(int)DrDB["ID"], (string)DrDB["Code"], (string)DrDB["Description"], (double)DrDB["Factor"], (int)DrDB["Decimals"], (int)DrDB["Decimals"], (bool)DrDB["byWeight"], true);
                                // Fraction is read as a single and truncated, so 2.9 becomes 2.
                                uObject.FirstFraction = (int)(float)DrDB["Fraction"];
                                if ((bool)DrDB["ShowFractional"])
                                {
                                    uObject.UnitShowType = E_UnitShowType.shwOneFract;
                                    uObject.EntireSymbol = (string)DrDB["Fraction_Symbol"];
                                }
                                else
                                {
                                    uObject.UnitShowType = E_UnitShowType.shwEntire;
                                    // For whole-number display, the minimum digits are capped at 1
                                    // and the maximum raised to at least 3, so 2/2 becomes 1/3.
                                    uObject.MinDigitsShown = Math.Min(uObject.MinDigitsShown, 1);
                                    uObject.MaxDigitsShown = Math.Max(uObject.MaxDigitsShown, 3);
                                }

                                result.Add(uObject);
                            }
                            catch { }
                        }
                        DrDB.Close();
                    }
                    catch { }
                    DBConnection.Close();
                }
                // The list is empty when CustomData.mdb does not exist, and it holds only rows
                // read without error, ordered by ID.
                return (result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

    }    
}
