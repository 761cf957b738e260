using System;
using System.Collections.Generic;
using VelvoVex;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    /// <summary>
    /// Volumetric dispense data for up to 10 components. It is split into 3 AEC word areas and 2
    /// SAET byte areas, and each area is composed separately by its index.
    /// </summary>
    public class AECWriteVolumetricDispenseDataArgs
    {
        #region Fields

        private int _NumberOfComponents;
        /// <summary>
        /// Every per-component array holds exactly 10 entries. The composers always loop over all
        /// 10, whatever NumberOfComponents is.
        /// </summary>
        private AECVolumetricCompControlWord[] _CompControlWord = new AECVolumetricCompControlWord[10];
        private int[] _Steps = new int[10];
        private int[] _SuckBackWaitingTime = new int[10];
        private int[] _SuckBackSteps = new int[10];
        private int[] _SuckBackSpeed = new int[10];
        private int[] _FormulaIndex = new int[10];
        private int[] _OriginaFormulaIndex = new int[10];
        private int[] _MultiCanisterIndex = new int[10];
        private double[] _ExpectedMl = new double[10];
        private int _BoardIndex;
        private int _CurrentComp;
        /// <summary>
        /// The limit is -1 until a caller sets one.
        /// </summary>
        private int _CurrentMaxSimultaneous = -1;
        private int _PumpRunningCount;

        #endregion
        #region Properties

        /// <summary>
        /// Gets the specified number of components.
        /// </summary>
        public int NumberOfComponents
        {
            get { return _NumberOfComponents; }
            set 
            {  
                // Clamped to 0..10 to match the 10-entry arrays. For example, 12 becomes 10 and -3
                // becomes 0.
                _NumberOfComponents = value;
                if (_NumberOfComponents < 0)
                {
                    _NumberOfComponents = 0;
                }
                if (_NumberOfComponents > 10)
                {
                    _NumberOfComponents = 10;
                }
            }
        }

        /// <summary>
        /// Gets the value of the property CompControlWord.<br/>
        /// Sets the value of the property CompControlWord.
        /// </summary>
        /// <value>Gets or sets the CompControlWord value.</value>
        /// <remarks>
        /// The indexes represents the following items:<br/>
        /// 0 = CompControlWord axis 1<br/>
        /// 1 = CompControlWord axis 2<br/>
        /// 2 = CompControlWord axis 3<br/>
        /// 3 = CompControlWord axis 4<br/>
        /// 4 = CompControlWord axis 5<br/>
        /// 5 = CompControlWord axis 6<br/>
        /// 6 = CompControlWord axis 7<br/>
        /// 7 = CompControlWord axis 8<br/>
        /// 8 = CompControlWord axis 9<br/>
        /// 9 = CompControlWord axis 10
        /// </remarks>
        public AECVolumetricCompControlWord[] CompControlWord
        {
            get { return _CompControlWord; }
            set { _CompControlWord = value; }
        }

        /// <summary>
        /// Gets the value of the property Steps.<br/>
        /// Sets the value of the property Steps.
        /// </summary>
        /// <value>Gets or sets the Steps value.</value>
        /// <remarks>
        /// The indexes represents the following items:<br/>
        /// 0 = Steps axis 1<br/>
        /// 1 = Steps axis 2<br/>
        /// 2 = Steps axis 3<br/>
        /// 3 = Steps axis 4<br/>
        /// 4 = Steps axis 5<br/>
        /// 5 = Steps axis 6<br/>
        /// 6 = Steps axis 7<br/>
        /// 7 = Steps axis 8<br/>
        /// 8 = Steps axis 9<br/>
        /// 9 = Steps axis 10
        /// </remarks>
        public int[] Steps
        {
            get { return _Steps; }
            set { _Steps = value; }
        }

        /// <summary>
        /// Gets the value of the property SuckBackWaitingTime.<br/>
        /// Sets the value of the property SuckBackWaitingTime.
        /// </summary>
        /// <value>Gets or sets the SuckBackWaitingTime value.</value>
        /// <remarks>
        /// The indexes represents the following items:<br/>
        /// 0 = SuckBackWaitingTime axis 1<br/>
        /// 1 = SuckBackWaitingTime axis 2<br/>
        /// 2 = SuckBackWaitingTime axis 3<br/>
        /// 3 = SuckBackWaitingTime axis 4<br/>
        /// 4 = SuckBackWaitingTime axis 5<br/>
        /// 5 = SuckBackWaitingTime axis 6<br/>
        /// 6 = SuckBackWaitingTime axis 7<br/>
        /// 7 = SuckBackWaitingTime axis 8<br/>
        /// 8 = SuckBackWaitingTime axis 9<br/>
        /// 9 = SuckBackWaitingTime axis 10
        /// </remarks>
        public int[] SuckBackWaitingTime
        {
            get { return _SuckBackWaitingTime; }
            set { _SuckBackWaitingTime = value; }
        }

        /// <summary>
        /// Gets the value of the property SuckBackSteps.<br/>
        /// Sets the value of the property SuckBackSteps.
        /// </summary>
        /// <value>Gets or sets the SuckBackSteps value.</value>
        /// <remarks>
        /// The indexes represents the following items:<br/>
        /// 0 = SuckBackSteps axis 1<br/>
        /// 1 = SuckBackSteps axis 2<br/>
        /// 2 = SuckBackSteps axis 3<br/>
        /// 3 = SuckBackSteps axis 4<br/>
        /// 4 = SuckBackSteps axis 5<br/>
        /// 5 = SuckBackSteps axis 6<br/>
        /// 6 = SuckBackSteps axis 7<br/>
        /// 7 = SuckBackSteps axis 8<br/>
        /// 8 = SuckBackSteps axis 9<br/>
        /// 9 = SuckBackSteps axis 10
        /// </remarks>
        public int[] SuckBackSteps
        {
            get { return _SuckBackSteps; }
            set { _SuckBackSteps = value; }
        }

        /// <summary>
        /// Gets the value of the property SuckBackSpeed.<br/>
        /// Sets the value of the property SuckBackSpeed.
        /// </summary>
        /// <value>Gets or sets the SuckBackSpeed value.</value>
        /// <remarks>
        /// The indexes represents the following items:<br/>
        /// 0 = SuckBackSpeed axis 1<br/>
        /// 1 = SuckBackSpeed axis 2<br/>
        /// 2 = SuckBackSpeed axis 3<br/>
        /// 3 = SuckBackSpeed axis 4<br/>
        /// 4 = SuckBackSpeed axis 5<br/>
        /// 5 = SuckBackSpeed axis 6<br/>
        /// 6 = SuckBackSpeed axis 7<br/>
        /// 7 = SuckBackSpeed axis 8<br/>
        /// 8 = SuckBackSpeed axis 9<br/>
        /// 9 = SuckBackSpeed axis 10
        /// </remarks>
        public int[] SuckBackSpeed
        {
            get { return _SuckBackSpeed; }
            set { _SuckBackSpeed = value; }
        }

        /// <summary>
        /// Gets the value of the property FormulaIndex.<br/>
        /// Sets the value of the property FormulaIndex.
        /// </summary>
        /// <value>Gets or sets the FormulaIndex value.</value>
        /// <remarks>
        /// The indexes represents the following items:<br/>
        /// 0 = FormulaIndex axis 1<br/>
        /// 1 = FormulaIndex axis 2<br/>
        /// 2 = FormulaIndex axis 3<br/>
        /// 3 = FormulaIndex axis 4<br/>
        /// 4 = FormulaIndex axis 5<br/>
        /// 5 = FormulaIndex axis 6<br/>
        /// 6 = FormulaIndex axis 7<br/>
        /// 7 = FormulaIndex axis 8<br/>
        /// 8 = FormulaIndex axis 9<br/>
        /// 9 = FormulaIndex axis 10
        /// </remarks>
        public int[] FormulaIndex
        {
            get { return _FormulaIndex; }
            set { _FormulaIndex = value; }
        }

        /// <summary>
        /// Gets the value of the property OriginaFormulaIndex.<br/>
        /// Sets the value of the property OriginaFormulaIndex.
        /// </summary>
        /// <value>Gets or sets the OriginaFormulaIndex value.</value>
        /// <remarks>
        /// The indexes represents the following items:<br/>
        /// 0 = OriginaFormulaIndex axis 1<br/>
        /// 1 = OriginaFormulaIndex axis 2<br/>
        /// 2 = OriginaFormulaIndex axis 3<br/>
        /// 3 = OriginaFormulaIndex axis 4<br/>
        /// 4 = OriginaFormulaIndex axis 5<br/>
        /// 5 = OriginaFormulaIndex axis 6<br/>
        /// 6 = OriginaFormulaIndex axis 7<br/>
        /// 7 = OriginaFormulaIndex axis 8<br/>
        /// 8 = OriginaFormulaIndex axis 9<br/>
        /// 9 = OriginaFormulaIndex axis 10
        /// </remarks>
        public int[] OriginaFormulaIndex
        {
            get { return _OriginaFormulaIndex; }
            set { _OriginaFormulaIndex = value; }
        }

        /// <summary>
        /// Gets the value of the property MultiCanisterIndex.<br/>
        /// Sets the value of the property MultiCanisterIndex.
        /// </summary>
        /// <value>Gets or sets the MultiCanisterIndex value.</value>
        /// <remarks>
        /// The indexes represents the following items:<br/>
        /// 0 = MultiCanisterIndex axis 1<br/>
        /// 1 = MultiCanisterIndex axis 2<br/>
        /// 2 = MultiCanisterIndex axis 3<br/>
        /// 3 = MultiCanisterIndex axis 4<br/>
        /// 4 = MultiCanisterIndex axis 5<br/>
        /// 5 = MultiCanisterIndex axis 6<br/>
        /// 6 = MultiCanisterIndex axis 7<br/>
        /// 7 = MultiCanisterIndex axis 8<br/>
        /// 8 = MultiCanisterIndex axis 9<br/>
        /// 9 = MultiCanisterIndex axis 10
        /// </remarks>
        public int[] MultiCanisterIndex
        {
            get { return _MultiCanisterIndex; }
            set { _MultiCanisterIndex = value; }
        }

        /// <summary>
        /// ExpectedMl is not written by any composer in this class.
        /// </summary>
        public double[] ExpectedMl
        {
            get { return _ExpectedMl; }
            set { _ExpectedMl = value; }
        }

        /// <summary>
        /// Gets or sets the value of root board index.
        /// </summary>
        public int BoardIndex
        {
            get { return _BoardIndex; }
            set { _BoardIndex = value; }
        }

        /// <summary>
        /// Gets or sets the value of the start pump index.
        /// </summary>
        public int CurrentComp
        {
            get { return _CurrentComp; }
            set { _CurrentComp = value; }
        }

        /// <summary>
        /// Gets or sets the value of the pump running count.
        /// </summary>
        public int PumpRunningCount
        {
            get { return _PumpRunningCount; }
            set { _PumpRunningCount = value; }
        }

        /// <summary>
        /// Gets or sets the value of the maximum pump simultaneous allowed.
        /// </summary>
        public int CurrentMaxSimultaneous
        {
            get { return _CurrentMaxSimultaneous; }
            set { _CurrentMaxSimultaneous = value; }
        }

        /// <summary>
        /// Gets the number of components still to dispense.
        /// </summary>
        public int ToDispenseCount
        {
            get
            {
                try
                {
                    int lResult = 0;
                    // A CurrentComp at or past NumberOfComponents means nothing is left, so the
                    // result stays 0.
                    if (_CurrentComp < _NumberOfComponents) 
                    {
                        lResult = _NumberOfComponents;
                        // A negative CurrentComp counts every component as still to dispense.
                        if (_CurrentComp >= 0) 
                        {
                            int lSimultaneous = _PumpRunningCount;
                            // A running count of zero or less is treated as one, so the current
                            // component itself is still counted.
                            if (lSimultaneous <= 0)
                            {
                                lSimultaneous = 1;
                            }
                            // Components already running are counted as not yet done. With 5
                            // components, CurrentComp 2 and 2 pumps running: 5-2+2-1 = 4. With no
                            // pump running the result is 3.
                            lResult = _NumberOfComponents -_CurrentComp + lSimultaneous - 1;
                            if (lResult < 0)
                            {
                                lResult = 0;
                            }
                            // Never more than the component count. With 5 components, CurrentComp
                            // 0 and 3 pumps running: 7 is cut to 5.
                            if (lResult > _NumberOfComponents)
                            {
                                lResult = _NumberOfComponents;
                            }
                        }
                    }

                    return lResult;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Composes the args to a MemoryWordList.
        /// </summary>
        /// <param name="pAreaIndex">Index of the area of the special byte address area.</param>
        /// <returns>Returns the MemoryWordList.</returns>
        public MemoryWordList ToAECMemoryWordList(int pAreaIndex)
        {
            try
            {
                // Only 0..AECMemoryWordAreasCount-1 reach the enum cast. Anything else throws
                // IndexOutOfRangeException.
                if ((pAreaIndex >= 0) && (pAreaIndex < AECMemoryWordAreasCount))
                {
                    return ToAECMemoryWordList((E_AECVolumetricDispenseWordAreaIndex)pAreaIndex);
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Composes the args to a MemoryWordList.
        /// </summary>
        /// <param name="pAreaIndex">The special byte address area index.</param>
        /// <returns>Returns the MemoryWordList.</returns>
        public MemoryWordList ToAECMemoryWordList(E_AECVolumetricDispenseWordAreaIndex pAreaIndex)
        {
            try
            {
                MemoryWordList lResult = new MemoryWordList();

                switch (pAreaIndex)
                {
                    case E_AECVolumetricDispenseWordAreaIndex.ControlWords:
                        {
                            // The control-word area starts with the component count as a double
                            // word, followed by each component's own word list.
                            lResult.AddDoubleWord(_NumberOfComponents);
                            // All 10 control words are sent, including those past
                            // NumberOfComponents.
                            for (int i = 0; i < 10; i++)
                            {
                                lResult.AddRange(_CompControlWord[i].ToAECMemoryWordList());
                            }
                            break;
                        }
                    case E_AECVolumetricDispenseWordAreaIndex.StepsAndWaitingTime:
                        {
                            for (int i = 0; i < 10; i++)
                            {
                                // The step total includes suck-back: 1000 steps plus 50 suck-back
                                // steps gives 1050. The suck-back amount itself is sent again in
                                // the third block.
                                lResult.AddDoubleWord(_Steps[i] + _SuckBackSteps[i]);
                            }
                            for (int i = 0; i < 10; i++)
                            {
                                lResult.AddDoubleWord(_SuckBackWaitingTime[i]);
                            }
                            for (int i = 0; i < 10; i++)
                            {
                                // Suck-back steps take the sign of the component's direction: 50
                                // becomes -50 for Reverse.
                                if (_CompControlWord[i].Direction == (E_AECMotorDirection.Reverse))
                                {
                                    lResult.AddDoubleWord((-_SuckBackSteps[i])); 
                                }
                                else
                                {
                                    lResult.AddDoubleWord((_SuckBackSteps[i])); 
                                }
                            }
                            break;
                        }
                    case E_AECVolumetricDispenseWordAreaIndex.SuckBackSpeeds:
                        {
                            for (int i = 0; i < 10; i++)
                            {
                                lResult.AddDoubleWord(_SuckBackSpeed[i]);
                            }
                            break;
                        }
                }

                return lResult;


            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        
        /// <summary>
        /// Composes the args to a MPUSBWriteAreaArgs.
        /// </summary>
        /// <param name="pAreaIndex">The special byte address area index.</param>
        /// <returns>Returns the MPUSBWriteAreaArgs</returns>
        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs(int pAreaIndex)
        {
            try
            {
                if ((pAreaIndex >= 0) && (pAreaIndex < AECMemoryWordAreasCount))
                {
                    return ToMPUSBWriteAreaArgs((E_SAETVolumetricDispenseWordAreaIndex)pAreaIndex);
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Composes the args to a MPUSBWriteAreaArgs.
        /// </summary>
        /// <param name="pAreaIndex">The special byte address area index.</param>
        /// <returns>Returns the MPUSBWriteAreaArgs</returns>
        public MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs(E_SAETVolumetricDispenseWordAreaIndex pAreaIndex)
        {
            try
            {
                // The buffer size comes from the area definition, so every offset written below
                // must stay within its NOfBytes.
                MPUSBAreaAddressDefinition lDef = GetSAETAddress(pAreaIndex);
                MPUSBWriteAreaArgs lResult = new MPUSBWriteAreaArgs(lDef.StartingAddress, lDef.NOfBytes);

                switch (pAreaIndex)
                {
                    case E_SAETVolumetricDispenseWordAreaIndex.ControlWordsAndSteps:
                        {
                            // Byte 0 holds the component count as a single byte.
                            lResult.ByteArray[0] = (byte)(_NumberOfComponents);
                            for (int i = 0; i < 10; i++)
                            {
                                // Each component takes 7 bytes from offset 1: a 3-byte control
                                // word, then the 4-byte step total. Component 10 ends at 1 + 9*7 +
                                // 7 = 71, which is the NOfBytes of this area.
                                lResult.SetIntInSubByteArray(_CompControlWord[i].ToMPUSBControlWord(), 1 + (7 * i), 3);
                                lResult.SetIntInSubByteArray((_Steps[i] + _SuckBackSteps[i]), 4 + (7 * i), 4);
                            }
                            break;
                        }
                    case E_SAETVolumetricDispenseWordAreaIndex.SuckBackInfo:
                        {
                            for (int i = 0; i < 10; i++)
                            {
                                // Each component takes 10 bytes: 4 for waiting time, 4 for signed
                                // suck-back steps and 2 for speed. Ten components fill the 100
                                // bytes of this area.
                                lResult.SetIntInSubByteArray(_SuckBackWaitingTime[i], (10 * i), 4);
                                if (_CompControlWord[i].Direction == (E_AECMotorDirection.Reverse))
                                {
                                    // Uses the same sign rule as the AEC composer: suck-back steps
                                    // are negative for Reverse.
                                    lResult.SetIntInSubByteArray(-(_SuckBackSteps[i]), 4 + (10 * i), 4);  
                                }
                                else
                                {
                                    lResult.SetIntInSubByteArray((_SuckBackSteps[i]), 4 + (10 * i), 4);  
                                }
                                lResult.SetIntInSubByteArray((_SuckBackSpeed[i]), 8 + (10 * i), 2);
                            }
                            break;
                        }
                }

                return lResult;


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets global AEC area address.
        /// </summary>
        /// <param name="pAreaIndex">The special byte address area index.</param>
        /// <returns>Address definition.</returns>
        public GetAECAddressResult GetAECAddress(int pAreaIndex)
        {
            try
            {
                if ((pAreaIndex >= 0) && (pAreaIndex < AECMemoryWordAreasCount))
                {
                    return GetAECAddress((E_AECVolumetricDispenseWordAreaIndex)pAreaIndex);
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets global AEC area address.
        /// </summary>
        /// <param name="pAreaIndex">The special byte address area index.</param>
        /// <returns>Address definition.</returns>
        public GetAECAddressResult GetAECAddress(E_AECVolumetricDispenseWordAreaIndex pAreaIndex)
        {
            try
            {
                switch (pAreaIndex)
                {
                    case E_AECVolumetricDispenseWordAreaIndex.ControlWords:
                        {
                            return new GetAECAddressResult(9, 22);
                        }
                    // 60 matches the words this area is composed into: 30 double words.
                    case E_AECVolumetricDispenseWordAreaIndex.StepsAndWaitingTime:
                        {
                            return new GetAECAddressResult(30, 60);
                        }
                    case E_AECVolumetricDispenseWordAreaIndex.SuckBackSpeeds:
                        {
                            // 20 matches the 10 double words of suck-back speeds.
                            return new GetAECAddressResult(100, 20);
                        }
                }
                // Any enum value outside the three areas throws.
                throw new IndexOutOfRangeException();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets SAET area address.
        /// </summary>
        /// <param name="pAreaIndex">The special byte address area index.</param>
        /// <returns>Address definition.</returns>
        public MPUSBAreaAddressDefinition GetSAETAddress(int pAreaIndex)
        {
            try
            {
                // Checked against SAETWriteAreaCount (2), the number of SAET areas.
                if ((pAreaIndex >= 0) && (pAreaIndex < SAETWriteAreaCount))
                {
                    return GetSAETAddress((E_SAETVolumetricDispenseWordAreaIndex)pAreaIndex);
                }
                else
                {
                    throw new IndexOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets SAET area address.
        /// </summary>
        /// <param name="pAreaIndex">The special byte address area index.</param>
        /// <returns>Address definition.</returns>
        public MPUSBAreaAddressDefinition GetSAETAddress(E_SAETVolumetricDispenseWordAreaIndex pAreaIndex)
        {
            try
            {
                switch (pAreaIndex)
                {
                    case E_SAETVolumetricDispenseWordAreaIndex.ControlWordsAndSteps:
                        {
                            // 71 and 100 are the byte lengths filled by ToMPUSBWriteAreaArgs: 1 +
                            // 10*7 and 10*10.
                            return new MPUSBAreaAddressDefinition(21, 71);
                        }
                    case E_SAETVolumetricDispenseWordAreaIndex.SuckBackInfo:
                        {
                            return new MPUSBAreaAddressDefinition(143, 100);
                        }
                }
                throw new IndexOutOfRangeException();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the class AECWriteVolumetricDispenseDataArgs.
        /// </summary>
        public AECWriteVolumetricDispenseDataArgs() : this(0)
        {
        }
 
        /// <summary>
        /// Initializes a new instance of the class AECWriteVolumetricDispenseDataArgs.
        /// </summary>
        /// <param name="pBoardIndex">Value that idetifies the default board index..</param>
        public AECWriteVolumetricDispenseDataArgs(int pBoardIndex) : this(pBoardIndex, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class AECWriteVolumetricDispenseDataArgs.
        /// </summary>
        /// <param name="pBoardIndex">Value that idetifies the default board index..</param>
        /// <param name="pNumberOfComponents">Value that identifies the number os components to dispense.</param>
        public AECWriteVolumetricDispenseDataArgs(int pBoardIndex, int pNumberOfComponents)
        {
            try
            {
                // Unlike the NumberOfComponents setter, the constructor stores the count without
                // clamping it to 0..10.
                _NumberOfComponents = pNumberOfComponents;
                _BoardIndex = pBoardIndex;

                for (int i = 0; i < 10; i++)
                {
                    // Every slot needs a control word because the composers dereference all 10
                    // entries with no null check.
                    _CompControlWord[i] = new AECVolumetricCompControlWord();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #region Static

        /// <summary>
        /// Defines the number of AEC write areas.
        /// </summary>
        public static int AECMemoryWordAreasCount = 3;

        /// <summary>
        /// Defines the number of SAET write areas.
        /// </summary>
        public static int SAETWriteAreaCount = 2;

        #endregion

    }
}
