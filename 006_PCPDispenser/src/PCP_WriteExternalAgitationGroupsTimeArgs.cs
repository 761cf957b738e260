/*
 * Holds the on and off times of up to eight external agitation groups and packs them into a
 * 64-byte SAET write area at byte address 360. Both constructors call Reset, which fills the array
 * with eight zeroed groups, and the Group setter keeps that eight-entry shape. Only the SAET path
 * is overridden here; the AEC and ModBus members are inherited from the base class.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using HERO_MPUSBDrv;

namespace TelbeLia
{
    public class PCPWriteExternalAgitationGroupsTimeArgs : PCPBaseWriteJustSaetArgs 
    {
        /// <summary>
        /// Max number of extern output allowed.
        /// </summary>
        public const int MaxExtOutCount = 8;
        /// <summary>
        /// Reset replaces this array as a whole, so an array obtained earlier from Group no longer
        /// reflects this object once the setter or Reset runs.
        /// </summary>
        PCPAgitationTime[] _Group = new PCPAgitationTime[MaxExtOutCount];
        public PCPWriteExternalAgitationGroupsTimeArgs()
            : base()
        {
            // Replaces the field initializer's array of nulls with eight zeroed groups.
            Reset();                
        }


        public PCPWriteExternalAgitationGroupsTimeArgs(int pBoardIndex)
            : base(pBoardIndex)
        {
            Reset();
        }


        /// <summary>
        /// Gets or sets the group array.
        /// </summary>
        [Category("Command properties")]
        public PCPAgitationTime[] Group
        {
            get 
            { 
                return _Group; 
            }
            set 
            {
                try
                {
                    if (value != null)
                    {
                        // Resetting first leaves groups beyond the incoming length at zero instead
                        // of keeping old values; for example, a 3-element array fills groups 0 to
                        // 2 and leaves 3 to 7 zeroed.
                        Reset();
                        // Elements past MaxExtOutCount are dropped, and the incoming objects are
                        // stored by reference, not copied.
                        for (int i = 0; i < Math.Min(MaxExtOutCount, value.Length); i++)
                        {
                            _Group[i] = value[i];
                            if (_Group[i] == null)
                            {
                                // A null entry becomes a zeroed group, so later reads of
                                // IsEnabled, TimeOn and TimeOff have an object to work on.
                                _Group[i] = new PCPAgitationTime();
                            }
                        }
                    }
                    else
                    {
                        Reset();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of used Ext outputs. Seter assigns zero to the last ( MaxExtOutCount - value ) values
        /// </summary>
        [XmlIgnore]
        [Category("Command properties")]
        public int CurrentGroupCount
        {
            get
            {
                try
                {
                    int lResult = 0;
                    for (int i = 0; i < _Group.Length; i++)
                    {
                        if (_Group[i].IsEnabled)
                        {
                            // The result is the position of the highest enabled group plus one,
                            // not the number of enabled groups: with groups 0 and 3 enabled the
                            // result is 4.
                            lResult = i + 1;
                        }
                    }

                    return lResult;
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
                    // Zeroes every group from index value upward; for example, 2 resets groups 2
                    // to 7, and 8 or more changes nothing. Groups below value keep their times, so
                    // the getter may afterwards report less than value.
                    for (int i = value; i < _Group.Length; i++)
                    {
                        _Group[i].Reset();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Resets all the values to zero.
        /// </summary>
        public void Reset()
        {
            try
            {
                _Group = new PCPAgitationTime[MaxExtOutCount];
                for (int i = 0; i < MaxExtOutCount; i++)
                {
                    _Group[i] = new PCPAgitationTime();
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override MPUSBWriteAreaArgs ToMPUSBWriteAreaArgs()
        {
            try
            {
                MPUSBWriteAreaArgs lResult = new MPUSBWriteAreaArgs(
                    SAETAddress, 
                    SAETNOfBytes);

                for (int i = 0; i < MaxExtOutCount; i++)
                {
                    // Each group takes 8 bytes, TimeOn in the first four and TimeOff in the next
                    // four, so group 2 occupies bytes 16 to 23 and eight groups fill exactly the
                    // 64 bytes of SAETNOfBytes.
                    lResult.SetIntInSubByteArray(_Group[i].TimeOn, i * 8, 4);
                    lResult.SetIntInSubByteArray(_Group[i].TimeOff, (i * 8) + 4, 4);
                }

                return lResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override int SAETAddress
        {
            get { return 360; }
        }

        public override int SAETNOfBytes
        {
            get { return 64; }
        }

    }

    /// <summary>
    /// Agitation on and off times of one group.
    /// </summary>
    public class PCPAgitationTime
    {
        int _TimeOn;
        int _TimeOff;
        
        public PCPAgitationTime()
        {
        }

        /// <summary>
        /// Assigns directly, bypassing the non-negative checks of the property setters.
        /// </summary>
        public PCPAgitationTime(int pTimeOn, int pTimeOff)
        {
            _TimeOff = pTimeOff;
            _TimeOn = pTimeOn;
        }

        /// <summary>
        /// Time when agitation must be active
        /// </summary>
        [Category("Command properties")]
        public int TimeOn
        {
            get { return _TimeOn; }
            set 
            {
                // A negative value is ignored and the previous time is kept, not clamped to zero.
                if (value >= 0)
                {
                    _TimeOn = value;
                }
            }
        }

        /// <summary>
        /// Time when agitation must be inactive when cycle is over
        /// </summary>
        [Category("Command properties")]
        public int TimeOff
        {
            get { return _TimeOff; }
            set 
            {
                if (value >= 0)
                {
                    _TimeOff = value;
                }
            }
        }

        /// <summary>
        /// Get if this agitator is active
        /// </summary>
        [Category("Command properties")]
        public bool IsEnabled
        {
            // Only TimeOn decides, so a group with TimeOff set but TimeOn at zero counts as
            // disabled.
            get { return _TimeOn > 0; }
        }

        /// <summary>
        /// Resets all values to zero
        /// </summary>
        public void Reset()
        {
            _TimeOff = 0;
            _TimeOn = 0;
        }
    }

}
