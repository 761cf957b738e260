using System;
using VelvoVex;

namespace TelbeLia
{
    /// <summary>
    /// Class for managing MaxSimultaneous requirement (in PCP dispenser MaxSimultaneous is the max number of pumps/valves
    /// running at the same time).
    /// This is necessary because we have to dispense with a max of 'MaxMultiBoardSimultaneousCircuits',
    /// BUT considering all boards that need to still dispense (and we could change this setting only one time).
    /// </summary>
    [Serializable]
    public class PCPMaxSimultaneousManager
    {
        /// <summary>
        /// Parent for this object
        /// </summary>
        private AECDispenser _Parent;

        /// <summary>
        /// Public constructor
        /// </summary>        
        public PCPMaxSimultaneousManager(AECDispenser pParent)
            : base()
        {
            // A null parent makes Refresh do nothing, while Reset throws.
            _Parent = pParent;            
        }

        public AECDispenser Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        /// Method to reset in dispenser MaxSimultaneous
        /// </summary>
        public void Reset()
        {
            try
            {
                // everytime we reset we rewrite to dispenser actual value...
                // This is necessary bane there can be a situation where other clients
                // have changed this setting (I.E. diagnostic tool), anyway in such way we 
                // ensure that this setting has always the right value
                _Parent.Settings.WriteMaxSimultaneous();
            }

            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Method to prepare the max simultaneous to 0 before to send dispensing to dispenser
        /// </summary>
        public void PrepareBeforeToStart(System.Collections.Generic.List<AECWriteVolumetricDispenseDataArgs> pActualVolumetricDispensing)
        {
            try
            {
                /*
                 * If 2 consecutive macros are started the pActualVolumetricDispensing list is not cleared but
                 * increased with new dispensings. According to that one each time we have to initialize 
                 * all items in actualvolumetricdispens, and then refresh
                 * */                
                for(int i=0;i<pActualVolumetricDispensing.Count;i++) 
                {
                    if (pActualVolumetricDispensing[i]!=null)
                    {
                        // -1 is below any positive limit, so the next Refresh writes a new
                        // MaxSimultaneous to every active board.
                        pActualVolumetricDispensing[i].CurrentMaxSimultaneous = -1;
                        pActualVolumetricDispensing[i].CurrentComp = 0;
                        pActualVolumetricDispensing[i].PumpRunningCount = 0;
                    }
                }
                 // A null list throws and the exception is rethrown.
                 Refresh(pActualVolumetricDispensing);
            }
            catch (Exception e)
            {
                throw e;
            }
        }        

        /// <summary>
        /// Method to refresh MaxSimultaneous for each board
        /// </summary>
        /// <param name="pActualVolumetricDispensing"></param>
        public void Refresh(System.Collections.Generic.List<AECWriteVolumetricDispenseDataArgs> pActualVolumetricDispensing)
        {
            try
            {
                if (_Parent != null)
                {
                    int CircuitzOnBoard = 0;
                    int MaxSimActual = _Parent.Settings.MaxSimultaneous;
                    int MaxMultiBoardSimultCircuits = _Parent.Settings.MaxMultiBoardSimultaneousCircuits;                    
                    // Per-board cap is the smaller of the two settings, e.g. MaxSimultaneous 6 and
                    // a multi-board limit of 8 give 6.
                    int ciclo1 = MaxSimActual > MaxMultiBoardSimultCircuits ? MaxMultiBoardSimultCircuits : MaxSimActual;
                        
                    System.Collections.Generic.List<int> tempList = new System.Collections.Generic.List<int>();
                    int totComps = 0;
                    int pCirc=0;

                    for (int i = 0; i < pActualVolumetricDispensing.Count; i++)
                    {
                        // Only boards with components still to dispense ask for circuits. They ask
                        // for min(ToDispenseCount, cap); all others get 0.
                        if (pActualVolumetricDispensing[i] != null && pActualVolumetricDispensing[i].CurrentComp < pActualVolumetricDispensing[i].NumberOfComponents)
                        {
                            pCirc = Math.Min(pActualVolumetricDispensing[i].ToDispenseCount, ciclo1);
                            tempList.Add(pCirc);
                            totComps += pCirc;
                            CircuitzOnBoard++;
                        }
                        else
                        {
                            tempList.Add(0);
                        }
                    }

                    if (CircuitzOnBoard > 0)
                    {
                        // Takes one circuit from each board, from the last board to the first,
                        // until the total fits. Example with a limit of 8 and three boards asking
                        // 6, 6, 6: the passes give 5,5,5 then 4,4,4 then 3,3,3, and then the last
                        // board drops to 2, ending at 3,3,2.
                        while (totComps > MaxMultiBoardSimultCircuits)
                        {
                            int oldVal = totComps;
                            for (int i = pActualVolumetricDispensing.Count - 1; i >= 0; i--)
                            {
                                if (pActualVolumetricDispensing[i] != null)
                                {
                                    tempList[i] -= 1;
                                    totComps--;
                                    // A board never drops below 1. With more active boards than
                                    // the limit, the sum stays above it.
                                    if (tempList[i] <= 0)
                                    {
                                        tempList[i] = 1;
                                        totComps++;
                                    }
                                }
                                if (totComps <= MaxMultiBoardSimultCircuits)
                                {
                                    break;
                                }
                            }
                            // When a pass changes nothing, the total is forced down so the loop
                            // still ends.
                            if (oldVal == totComps)
                            {
                                totComps--;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < pActualVolumetricDispensing.Count; i++)
                        {
                            // With no active board, every board gets the full cap.
                            tempList[i] = ciclo1;
                        }
                    }

                    for (int i = 0; i < pActualVolumetricDispensing.Count; i++)
                    {
                        // Only raises are sent. A lower value is never written while
                        // CurrentMaxSimultaneous is higher, and a failed write leaves it
                        // unchanged, so the next Refresh retries.
                        if (pActualVolumetricDispensing[i] != null && tempList[i] > 0 && pActualVolumetricDispensing[i].CurrentMaxSimultaneous < tempList[i])
                        {
                            AECWriteMaxSimultaneousArgs settaMaxSim = new AECWriteMaxSimultaneousArgs();
                            settaMaxSim.BoardIndex = pActualVolumetricDispensing[i].BoardIndex;
                            settaMaxSim.MaxSimultaneous = tempList[i] ;
                            if (_Parent.BoardCmdDrv.WriteMaxSimultaneous(settaMaxSim).eResult == E_MessageResult.Nessuno_Errore)
                            {
                                pActualVolumetricDispensing[i].CurrentMaxSimultaneous = tempList[i];
                            }
                        }
                    }
                }
            }
            catch (Exception e) { throw e; }
        }
    }
}
