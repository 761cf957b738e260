using System;
using System.Collections.Generic;
using System.IO;

namespace EvsaBex
{
    /// <summary>
    /// Class to store a period of a log file
    /// </summary>
    public class LogPeriod : ICloneable
    {
        #region Constructors
        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public LogPeriod() : base()
        { }

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        /// <param name="pFileName">Log fine name that contains the period information</param>
        public LogPeriod(string pFileName) : base()
        {
            try
            {
                // The name must start with two 12-digit yyMMddHHmmss dates. Otherwise the period
                // is reset and the exception rethrown.
                _LogFileName = pFileName;
                LoadPeriodFromLogFileName();
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        /// <param name="pStartDate">Start date of the period</param>
        /// <param name="pEndDate">End Date of the period </param>
        public LogPeriod(DateTime pStartDate, DateTime pEndDate) : base()
        {
            try
            {
                // Setting both dates also builds LogFileName from them.
                _StartDate = pStartDate;
                _EndDate = pEndDate;
                UpdateLogFileName();
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        /// <param name="pStartDate">Start date of the period</param>
        /// <param name="pEndDate">End Date of the period </param>
        internal LogPeriod(DateTime pStartDate, DateTime pEndDate, string pFullFileName)
            : this(pStartDate, pEndDate)
        {
            try
            {
                // Only FileInformation comes from the path. The dates and LogFileName come from
                // the date arguments, not from the file's name.
                _FileInformation = new FileInfo(pFullFileName);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Creates an instance of this class and loads its period from the passed fileiInfo
        /// </summary>
        /// <param name="pFileInfo">File Information that contains the period information</param>
        public LogPeriod(FileInfo pFileInfo)
            : this(pFileInfo, true)
        { }
        
        /// <summary>
        /// Creates an instance of this class and loads its period from the passed fileiInfo
        /// </summary>
        /// <param name="pFileInfo">File Information that contains the period information</param>
        /// <param name="pLoad">True to load the period information from the supplied file name</param>
        public LogPeriod(FileInfo pFileInfo, bool pLoad)
        {
            try
            {
                if (pLoad)
                {
                    // With pLoad false the dates stay MinValue and LogFileName stays empty. Only
                    // FileInformation is set.
                    LoadPeriodFromLogFileName(pFileInfo);
                }
                else
                {
                    _FileInformation = pFileInfo;
                }
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion
        #region Member Variables

        /// <summary>
        /// Log file name
        /// </summary>
        private string _LogFileName = "";

        /// <summary>
        /// Start date contained in the log file
        /// </summary>
        private DateTime _StartDate = DateTime.MinValue;

        /// <summary>
        /// End date contained in the log file
        /// </summary>
        private DateTime _EndDate = DateTime.MinValue;

        /// <summary>
        /// Stores the complete information of the log file
        /// </summary>
        private FileInfo _FileInformation = null;
        #endregion

        #region Public Properties
        /// <summary>
        /// Log file name
        /// </summary>
        public string LogFileName
        {
            get { return _LogFileName; }
            set 
            {
                try
                {
                    // Setting the name reparses both dates. An unparsable name resets the period
                    // and throws.
                    LoadPeriodFromLogFileName(value);
                }
                catch (Exception pException)
                {
                    throw pException;
                }
            }
          }

        /// <summary>
        /// Start date contained in the log file
        /// </summary>
        public DateTime StartDate
        {
            get { return _StartDate; }
            set
            {
                // Either date rebuilds LogFileName, which stays empty while the other date is
                // still MinValue.
                _StartDate = value;
                try
                {
                    UpdateLogFileName();
                }
                catch (Exception pException)
                {
                    throw pException;
                }
            }
        }

        /// <summary>
        /// End date contained in the log file
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            set
            {
                _EndDate = value;
                try
                {
                    UpdateLogFileName();
                }
                catch (Exception pException)
                {
                    throw pException;
                }
            }
        }

        /// <summary>
        /// Stores the complete information of the log file
        /// </summary>
        public FileInfo FileInformation
        {
            get { return _FileInformation; }
            set
            {
                try
                {
                    // The dates are reparsed from the file's Name. A null value clears
                    // FileInformation, resets the period and throws.
                    LoadPeriodFromLogFileName(value);
                }
                catch (Exception pException)
                {
                    throw pException;
                }
            }
        }

        /// <summary>
        /// Gets the file Folder name
        /// </summary>
        public string FolderName
        {
            get
            {
                try
                {
                    string myReturn = "";
                    if (_FileInformation != null && _FileInformation.Directory != null)
                    {
                        // This is only the immediate parent folder's name, not its full path.
                        myReturn = _FileInformation.Directory.Name;
                    }

                    return myReturn;
                }
                catch (Exception pException)
                {
                    throw pException;
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Updates the LogFileName from the current period information
        /// </summary>
        private void UpdateLogFileName()
        {
            try
            {
                //
                // The file name is created using the date in the format YYMMDDHHMISS twice with no
                // separation
                //
                if (_StartDate != DateTime.MinValue && _EndDate != DateTime.MinValue)
                {
                    // Seconds are the finest unit, and the year keeps two digits, so only years
                    // 2000 to 2099 survive a round trip through LoadPeriodFromLogFileName. For
                    // example, 1 Feb 2010 03:04:05 gives 100201030405.
                    _LogFileName = _StartDate.ToString("yyMMddHHmmss") + _EndDate.ToString("yyMMddHHmmss") + ".txt";
                }
                else
                {
                    _LogFileName = "";
                }
            }
            catch (Exception pException)
            {
                _LogFileName = "";
                throw pException;
            }
        }

        /// <summary>
        /// Loads the Start date and End Date from the current File Name.
        /// </summary>
        private void LoadPeriodFromLogFileName()
        {
            try
            {
                LoadPeriodFromLogFileName(_LogFileName);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Loads the Start date and End Date from the passed File Name.
        /// </summary>
        public void LoadPeriodFromLogFileName(string pFileName)
        {
            try
            {
                _LogFileName = pFileName;
                if (_LogFileName != "")
                {
                    // The Replace is case-sensitive, so ".TXT" is not removed. Characters after
                    // the first 24 are ignored, and fewer than 24 throw
                    // ArgumentOutOfRangeException.
                    pFileName = pFileName.Replace(".txt", "").Trim();

                    //
                    // Divides the name half for the two pars of the period (first date and second date.
                    //
                    string StartDate = pFileName.Substring(0, 12);
                    string EndDate = pFileName.Substring(12, 12);

                    //
                    // Gets the components of the start date
                    // 
                    int[] StartDateComponent = new int[6];
                    int i;
                    for (i = 0; i < 6; i++)
                    {
                        // Each component is two characters. Non-digit text throws FormatException.
                        StartDateComponent[i] = int.Parse(StartDate.Substring(i * 2, 2));
                    }
                    // The year is always read as 2000 plus the two digits. Out-of-range months,
                    // days or times throw from the DateTime constructor.
                    _StartDate = new DateTime(2000 + StartDateComponent[0], StartDateComponent[1],
                        StartDateComponent[2], StartDateComponent[3], StartDateComponent[4], StartDateComponent[5]);

                    //
                    // Gets the components of the end date
                    // 
                    int[] EndDateComponent = new int[6];
                    for (i = 0; i < 6; i++)
                    {
                        EndDateComponent[i] = int.Parse(EndDate.Substring(i * 2, 2));
                    }
                    _EndDate = new DateTime(2000 + EndDateComponent[0], EndDateComponent[1],
                        EndDateComponent[2], EndDateComponent[3], EndDateComponent[4], EndDateComponent[5]);
                }
                else
                {
                    ResetPeriod();
                }
            }
            catch (Exception pException)
            {
                // Resetting on any failure leaves no half-parsed state, such as a valid start
                // paired with an old end.
                ResetPeriod();
                throw pException;
            }
        }

        /// <summary>
        /// Loads the Start date and End Date from the supplied file information
        /// </summary>
        /// <param name="pFileInfo">File Information</param>
        public void LoadPeriodFromLogFileName(FileInfo pFileInfo)
        {
            try
            {
                // FileInformation is kept even when its name fails to parse. Only the dates and
                // name are reset.
                _FileInformation = pFileInfo;
                LoadPeriodFromLogFileName(pFileInfo.Name);
            }
            catch (Exception pException)
            {
                ResetPeriod();
                throw pException;
            }
        }

        /// <summary>
        /// Resets the file name and the period dates
        /// </summary>
        private void ResetPeriod()
        {
            try
            {
                _LogFileName = "";
                _StartDate = DateTime.MinValue;
                _EndDate = DateTime.MinValue;
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion

        #region Comparisons
        /// <summary>
        /// Determines if the supplied period matches the current one
        /// </summary>
        /// <param name="pPeriod">Peridd to test</param>
        /// <returns>True if somewhere the laps</returns>
        public bool IsMatched(LogPeriod pPeriod)
        {
            try
            {
                // Both limits are included and time of day is ignored, so two periods on the same
                // day match even if their hours do not overlap.
                return IsMatched(pPeriod, true, true, true);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Determines if the supplied period matches the current one
        /// </summary>
        /// <param name="pPeriod">Peridd to test</param>
        /// <param name="pExcludeTime">True to exclude the time from the comparison.</param>
        /// <returns>True if somewhere the laps</returns>
        public bool IsMatched(LogPeriod pPeriod, bool pExcludeTime)
        {
            try
            {
                return IsMatched(pPeriod, true, true, pExcludeTime);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Determines if the supplied period matches the current one
        /// </summary>
        /// <param name="pPeriod">Peridd to test</param>
        /// <param name="pStartEndDatesIncluded">True to include the start and end period.S</param>
        /// <param name="pExcludeTime">True to exclude the time from the comparison.</param>
        /// <returns>True if somewhere the laps, false otherwise</returns>
        public bool IsMatched(LogPeriod pPeriod, bool pStartEndDatesIncluded, bool pExcludeTime)
        {
            try
            {
                return IsMatched(pPeriod, pStartEndDatesIncluded, pStartEndDatesIncluded, pExcludeTime);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Determines if the supplied period matches the current one
        /// </summary>
        /// <param name="pPeriod">Peridd to test</param>
        /// <param name="pStartDateIncluded">True to include the start date. If a date overlaps
        /// exactly with the supplied one and this parameter is true, it returns true.</param>
        /// <param name="pEndDateIncluded">True to include the end date. If a date overlaps
        /// exactly with the supplied one and this parameter is true, it returns true.</param>
        /// <param name="pExcludeTime">True to exclude the time from the comparison.</param>
        /// <returns>True if somewhere the laps, false otherwise</returns>
        public bool IsMatched(LogPeriod pPeriod, bool pStartDateIncluded, bool pEndDateIncluded, bool pExcludeTime)
        {
            try
            {
                bool myReturn = false;
                // Overlap test: true when either end of one period lies inside the other. For
                // example, a period of days 1–10 and one of days 5–20 match because 5 lies in
                // 1–10. This also covers one period containing the other.
                myReturn = (IsIncluded(pPeriod.StartDate, pStartDateIncluded, pExcludeTime) ||
                    IsIncluded(pPeriod.EndDate, pEndDateIncluded, pExcludeTime) ||
                    pPeriod.IsIncluded(StartDate, pStartDateIncluded, pExcludeTime) ||
                    pPeriod.IsIncluded(EndDate, pEndDateIncluded, pExcludeTime));

                return myReturn;
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Determines if the supplied Period is included in the current one.
        /// </summary>
        /// <param name="pPeriod">Peridd to test</param>
        /// <returns>True if the supplied Period is included in the current one.</returns>
        public bool IsIncluded(LogPeriod pPeriod)
        {
            try
            {
                return IsIncluded(pPeriod, true, true, true);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Determines if the supplied Period is included in the current one.
        /// </summary>
        /// <param name="pPeriod">Peridd to test</param>
        /// <param name="pExcludeTime">True to exclude the time from the comparison.</param>
        /// <returns>True if the supplied Period is included in the current one.</returns>
        public bool IsIncluded(LogPeriod pPeriod, bool pExcludeTime)
        {
            try
            {
                return IsIncluded(pPeriod, true, true, pExcludeTime);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Determines if the supplied Period is included in the current one.
        /// </summary>
        /// <param name="pPeriod">Peridd to test</param>
        /// <param name="pStartEndDatesIncluded">True to include the start and end period.S</param>
        /// <param name="pExcludeTime">True to exclude the time from the comparison.</param>
        /// <returns>True if the supplied Period is included in the current one.</returns>
        public bool IsIncluded(LogPeriod pPeriod, bool pStartEndDatesIncluded, bool pExcludeTime)
        {
            try
            {
                return IsIncluded(pPeriod, pStartEndDatesIncluded, pStartEndDatesIncluded, pExcludeTime);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Determines if the supplied Period is included in the current one.
        /// </summary>
        /// <param name="pPeriod">Peridd to test</param>
        /// <param name="pStartDateIncluded">True to include the start date. If a dates overlaps
        /// exactly with the supplied one and this parameter is true, it returns true.</param>
        /// <param name="pEndDateIncluded">True to include the end date. If a dates overlaps
        /// exactly with the supplied one and this parameter is true, it returns true.</param>
        /// <param name="pExcludeTime">True to exclude the time from the comparison.</param>
        /// <returns>True if the supplied Period is included in the current one, false otherwise</returns>
        public bool IsIncluded(LogPeriod pPeriod, bool pStartDateIncluded, bool pEndDateIncluded, bool pExcludeTime)
        {
            try
            {
                bool myReturn = false;
                // Both ends of the supplied period must lie inside this one. Any containment of
                // this period in the supplied one is not considered.
                myReturn = (IsIncluded(pPeriod.StartDate, pStartDateIncluded, pExcludeTime) && IsIncluded(pPeriod.EndDate, pEndDateIncluded, pExcludeTime));
                return myReturn;
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Determines if the supplied date is included in the current period.
        /// </summary>
        /// <param name="pDate">Date to test</param>
        /// <param name="pLimitIncluded">True to include the limit date. If a dates overlaps
        /// exactly with the limit you want and this parameter is true, it returns true.</param>
        /// <param name="pExcludeTime">True to exclude the time from the comparison.</param>
        /// <returns>True if the supplied date is included in the current period, false otherwise.</returns>
        public bool IsIncluded(DateTime pDate, bool pLimitIncluded, bool pExcludeTime)
        {
            try
            {
                bool myReturn = false;

                DateTime StartDate = _StartDate;
                DateTime EndDate = _EndDate;
                // A period with either date unset contains no date, so every inclusion and match
                // test against it is false from this side.
                if (StartDate != DateTime.MinValue && EndDate != DateTime.MinValue)
                {
                    if (pExcludeTime)
                    {
                        // Truncating to midnight means 10:00 on a day counts as inside a period
                        // that starts at 23:00 that same day.
                        pDate = pDate.Date;
                        StartDate = StartDate.Date;
                        EndDate = EndDate.Date;
                    }
                    if (pLimitIncluded)
                    {
                        myReturn = (pDate >= StartDate && pDate <= EndDate);
                    }
                    else
                    {
                        // With limits excluded and time ignored, a period starting and ending on
                        // the same day includes nothing.
                        myReturn = (pDate > StartDate && pDate < EndDate);
                    }
                }

                return myReturn;
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }


        /// <summary>
        /// Gets the supplied file names that the current period is included in it.
        /// </summary>
        /// <param name="pLogFileNames">Log File Names to test</param>
        /// <returns>Returns the supplied file names that the current period is included in it.</returns>
        public List<LogPeriod> GetMatchedFileList(string[] pLogFileNames)
        {
            List<LogPeriod> myReturn = new List<LogPeriod>();

            try
            {
                for (int i = 0; i < pLogFileNames.Length; i++)
                {
                    try
                    {
                        // Names that do not parse as a period are skipped silently by the empty
                        // catch below.
                        LogPeriod myPeriod = new LogPeriod(new FileInfo(pLogFileNames[i]));
                        if (IsMatched(myPeriod))
                        {
                            myReturn.Add(myPeriod);
                        }
                    }
                    catch
                    { }
                }
            }
            catch (Exception pException)
            {
                throw pException;
            }

            return myReturn;
        }

        /// <summary>
        /// Gets the files List that the current period is included in it.
        /// </summary>
        /// <param name="pFolderPath">Folder to seach the log files</param>
        /// <returns>Returns the sfiles List that the current period is included in it.</returns>
        public List<LogPeriod> GetMatchedFileList(string pFolderPath)
        {
            try
            {
                return GetMatchedFileList(pFolderPath, SearchOption.TopDirectoryOnly);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }

        /// <summary>
        /// Gets the files List that the current period is included in it.
        /// </summary>
        /// <param name="pFolderPath">Folder to seach the log files</param>
        /// <param name="pSearchOption">Search option, typically set to TopDirectoryOnly</param>
        /// <returns>Returns the sfiles List that the current period is included in it.</returns>
        public List<LogPeriod> GetMatchedFileList(string pFolderPath, SearchOption pSearchOption)
        {
            try
            {
                // With a three-character extension in the pattern, Directory.GetFiles also returns
                // longer extensions such as .txtx. Those still parse, because characters after 24
                // are ignored.
                string[] myFiles = Directory.GetFiles(pFolderPath, "*.txt", pSearchOption);
                return GetMatchedFileList(myFiles);
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion

        #region ToString
        /// <summary>
        /// Gets the log file name of the period
        /// </summary>
        /// <returns>The log file name of the period</returns>
        public override string ToString()
        {
            // This is empty when either date is unset or the name failed to parse.
            return _LogFileName;
        }
        #endregion
        #region ICloneable Members

        /// <summary>
        /// Makes a clone of the current instance
        /// </summary>
        /// <returns>A clone of the current instance</returns>
        public object Clone()
        {
            try
            {
                // The copy is shallow, so the clone shares the same FileInfo instance. The dates
                // and name are immutable values.
                return this.MemberwiseClone();
            }
            catch (Exception pException)
            {
                throw pException;
            }
        }
        #endregion
    }
}
