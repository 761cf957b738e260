/*
 * Holds the outcome of a formula control: a result code plus eight integer lists, split between
 * components and circuits, for the alarm or error kinds each names. Each list is exposed twice, as
 * a List<int> and as an int[] property for the COM interface. The two views meet only through the
 * field. Array getters copy the current list, and array setters replace the field with a new list
 * built from the array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VelvoVex
{
    [Serializable()]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("492721E8-ABCD-6968-9AAE-E7B7B1276A69")]
    public class ControlFormulaResult:ComControlFormulaResultInterface
    { 
        private E_ControlFormulaResult _eResult;
        /// <summary>
        /// Every list starts empty rather than null, so a fresh result yields zero-length arrays
        /// and callers can Add without a check.
        /// </summary>
        private List<int> _CompsInAlarm = new List<int>();
        private List<int> _CompsInLevelAlarm = new List<int>();
        private List<int> _CompsInPurgeAlarm = new List<int>();
        private List<int> _CompsNotOptimized = new List<int>();
        private List<int> _CompsDataError = new List<int>();
        private List<int> _CircuitsInAlarm = new List<int>();
        private List<int> _CircuitsInLevelAlarm = new List<int>();
        private List<int> _CircuitsInPurgeAlarm = new List<int>();
        public ControlFormulaResult(){}
        public E_ControlFormulaResult eResult
        {
            get { return _eResult; }
            set { _eResult = value; }
        }
        /// <summary>
        /// The getter hands out the live list, so Add or Remove by a caller changes this result
        /// directly. The setter accepts null, after which CompsInAlarmArray's getter throws
        /// NullReferenceException. Every list property below behaves the same way.
        /// </summary>
        public List<int> CompsInAlarm
        {
            get { return _CompsInAlarm; }
            set { _CompsInAlarm = value; }
        }
        public List<int> CompsInLevelAlarm
        {
            get { return _CompsInLevelAlarm; }
            set { _CompsInLevelAlarm = value; }
        }
        public List<int> CompsInPurgeAlarm
        {
            get { return _CompsInPurgeAlarm; }
            set { _CompsInPurgeAlarm = value; }
        }
        public List<int> CompsNotOptimized
        {
            get { return _CompsNotOptimized; }
            set { _CompsNotOptimized = value; }
        }
        public List<int> CompsDataError
        {
            get { return _CompsDataError; }
            set { _CompsDataError= value; }
        }
        public List<int> CircuitsInAlarm
        {
            get { return _CircuitsInAlarm; }
            set { _CircuitsInAlarm = value; }
        }
        public List<int> CircuitsInLevelAlarm
        {
            get { return _CircuitsInLevelAlarm; }
            set { _CircuitsInLevelAlarm = value; }
        }
        public List<int> CircuitsInPurgeAlarm
        {
            get { return _CircuitsInPurgeAlarm; }
            set { _CircuitsInPurgeAlarm = value; }
        }
        //COM interface
        public int[] CompsInAlarmArray
        {
            // ToArray returns a snapshot, so writing into the returned array changes nothing here;
            // the other array getters behave alike.
            get { return _CompsInAlarm.ToArray(); }
            // The array is copied into a new List that replaces the field, so a List taken earlier
            // from CompsInAlarm no longer reflects this result, and a null array throws
            // ArgumentNullException. Every array setter below works the same way.
            set { _CompsInAlarm = new List<int>(value); }
        }
        public int[] CompsInLevelAlarmArray
        {
            get { return _CompsInLevelAlarm.ToArray(); }
            set { _CompsInLevelAlarm = new List<int>(value); }
        }
        public int[] CompsInPurgeAlarmArray
        {
            get { return _CompsInPurgeAlarm.ToArray(); }
            set { _CompsInPurgeAlarm = new List<int>(value); }
        }
        public int[] CompsNotOptimizedArray
        {
            get { return _CompsNotOptimized.ToArray(); }
            set { _CompsNotOptimized = new List<int>(value); }
        }
        public int[] CompsDataErrorArray
        {
            get { return _CompsDataError.ToArray(); }
            set { _CompsDataError = new List<int>(value); }
        }
        public int[] CircuitsInAlarmArray
        {
            get { return _CircuitsInAlarm.ToArray(); }
            set { _CircuitsInAlarm = new List<int>(value); }
        }
        public int[] CircuitsInLevelAlarmArray
        {
            get { return _CircuitsInLevelAlarm.ToArray(); }
            set { _CircuitsInLevelAlarm = new List<int>(value); }
        }
        public int[] CircuitsInPurgeAlarmArray
        {
            get { return _CircuitsInPurgeAlarm.ToArray(); }
            set { _CircuitsInPurgeAlarm = new List<int>(value); }
        }
    }
}
