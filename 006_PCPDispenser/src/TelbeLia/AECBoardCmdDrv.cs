using System;
using System.Collections.Generic;
using System.Windows.Forms;

using VelvoVex;




/*
 * 
 * Creation Date:   27/07/2006
 * Description: Class to dispense in PCP through SaetAEC Drv.
 * 
 * Changes: 17/03/2008: Added WriteFreeRunningCounter().
 *          19/03/2008: Added GetDispensingComp().
 *          28/05/2009: Added GetPumpSteps().
 *          12/06/2009: Added GetActualDispensingPumpSteps().
 *          12/06/2009: Added WriteSAETRampsStartStopSpeed().
 *          12/06/2009: Added WriteSAETDefaultBoostTime().
 *          26/08/2009: Added GetBoardIndex().
 *          26/08/2009: Added OpenConnection(Int32 pSerialPortNNumber);
 *          26/08/2009: Added CloseConnection().
 *          26/08/2009: Added GetAvailablePortNumbers();
 *          26/08/2009: Added GetAvailablePortNumbers(Boolean pOnlyNotUsed);
 *          26/08/2009: Added OpenConnection(Int32 pPortNumber, Boolean pDemoMode);
 *          26/08/2009: Added variable _DemoMode.
 *          16/04/2010: Added WriteGravimetricDispenseData().
 *          16/04/2010: Added WriteJustSaetArea().
 *          16/04/2010: Added WriteFreeBytes().
 *          16/04/2010: Added WriteExternalAgitationGroupsTime().
 *          16/04/2010: Added WritePumpExternalGroupAssociation().
 *          16/04/2010: Added WriteScaleWeight().
 *          16/04/2010: Added GetFreeBytes().
 *          16/04/2010: Added GetGravimetricReport().
 *          06/05/2010: Added GetExtOutputOnMask().
 *          10/05/2010: Added WriteGravimetricDispenseEnableCycle().
 *          10/05/2010: Added SetGravimetricDispenseEnableCycle().
 *          10/05/2010: Added ResetGravimetricDispenseEnableCycle().
 *          11/05/2010: Added WriteGravimetricSuckBackData().
 *          11/05/2010: Added WriteExtOutputsControlWord().
 *          11/05/2010: Added WriteManualExtOutput().
 * 
 */
namespace TelbeLia
{
	/// <summary>Class to dispense in AEC.</summary>
	public class AECBoardCmdDrv
	{
		/// <summary>The demo mode.</summary>
		private bool _DemoMode;
		// Added on 26/08/2009.

		/// <summary>true if this object is connected.</summary>
		private bool _IsConnected;

		/// <summary>List of sp drvs.</summary>
		private SaetAecDrvList _SPDrv = new SaetAecDrvList();
		// Changed into 'SaetAecDrvList' class on 11/08/2006.

		/// <summary>Initializes a new instance of the TelbeLia.AECBoardCmdDrv class.</summary>
		public AECBoardCmdDrv() : base()
		{
			// This class contains methods to manage the PCP protocol

			// Call the method to Initialize others variables
			InitializeClass();
		}

		#region Get commands

		/// <summary>Gets the get status.</summary>
		/// <returns>The get status.</returns>
		public AECGetStatusResult GetStatus()
		{
			// Sends and receives the commands to 'Get the Current Eletronic Pump status'
			AECGetStatusResult vResult = new AECGetStatusResult();
			// Every result carries the demo flag, so callers can tell simulated results from board
			// replies.
			vResult.InDemoMode = _DemoMode;

			try
			{
				// In demo mode no board is contacted; a fixed status word is returned with an Ok
				// result.
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
					vResult.StatusWord = 84028;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Reads the status area from all boards through the list; the result is built
					// from the whole list.
					SaetAecReadAreaResultList vResultList = _SPDrv.ReadArea(vArgs);

					// A reply that cannot be parsed is reported as a runtime error with no
					// exception attached.
					if (vResult.FromSaetAecReadAreaResultList(vResultList) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				// Exceptions never leave this method; they are stored on the result instead.
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Changed on 19/03/2008.
		/// <summary>Gets the get version.</summary>
		/// <returns>The get version.</returns>
		public AECGetVersionResult GetVersion()
		{
			// Sends and receives the commands to 'Get the Current Eletronic Pump software version'

			AECGetVersionResult vResult = new AECGetVersionResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					// In demo mode only the result code is set; version and board fields keep
					// their defaults.
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Reads the version from all boards; the parent result holds per-board entries
					// in Boards.
					SaetAecReadAreaResultList vResultList = _SPDrv.ReadArea(vArgs);

					if (vResult.FromSaetAecReadAreaResultList(vResultList) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
					else if (vResult.BoardType == E_SaetAecBoardType.SMSW03)
					{
						// SMSW03 is checked further through the status word. If the status read
						// fails, the type stays SMSW03.
						AECGetStatusResult vStatusResult = GetStatus();

						if (vStatusResult.eResult == E_MessageResult.mrOk &&
							 vStatusResult.GetStatusWordFlag(E_AECStatusWordFlags.CupClosedSensor) == false &&
							 vStatusResult.GetStatusWordFlag(E_AECStatusWordFlags.CupClosing) == false &&
							 vStatusResult.GetStatusWordFlag(E_AECStatusWordFlags.CupOpenedSensor) == false &&
							 vStatusResult.GetStatusWordFlag(E_AECStatusWordFlags.CupOpening) == false &&
							 vStatusResult.GetStatusWordFlag(E_AECStatusWordFlags.TimeOutClosingCupAlarm) == false &&
							 vStatusResult.GetStatusWordFlag(E_AECStatusWordFlags.TimeOutOpeningCupAlarm) == false)
						{
							// With all six cup flags clear, the board is treated as SMSW01_2.
							// Child boards are retyped as well, so per-board checks see the same
							// type.
							vResult.BoardType = E_SaetAecBoardType.SMSW01_2;
							if (vResult.HasChilds == true)
								for (int i = 0; i < vResult.Boards.Count; i++)
								{
									vResult.Boards[i].BoardType = E_SaetAecBoardType.SMSW01_2;
								}
						}
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 20/03/2008.
		/// <summary>Gets the pumps status word.</summary>
		/// <returns>The pumps status word.</returns>
		public AECGetPumpsStatusWordResult GetPumpsStatusWord()
		{
			// Sends and receives the commands to 'Get the Pumps status word'
			AECGetPumpsStatusWordResult vResult = new AECGetPumpsStatusWordResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Like GetStatus, this reads from all boards through the list and merges the
					// replies.
					SaetAecReadAreaResultList vResultList = _SPDrv.ReadArea(vArgs);

					if (vResult.FromSaetAecReadAreaResultList(vResultList) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 21/03/2008.
		/// <summary>Gets the levels status word.</summary>
		/// <returns>The levels status word.</returns>
		public AECGetLevelsStatusWordResult GetLevelsStatusWord()
		{
			// Sends and receives the commands to 'Get the Levels status word'
			AECGetLevelsStatusWordResult vResult = new AECGetLevelsStatusWordResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Reads from all boards through the list and merges the replies into one
					// result.
					SaetAecReadAreaResultList vResultList = _SPDrv.ReadArea(vArgs);

					if (vResult.FromSaetAecReadAreaResultList(vResultList) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 26/08/2009.
		/// <summary>Gets board index.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>The board index.</returns>
		public AECGetBoardIndexResult GetBoardIndex(Int32 pBoardIndex)
		{
			// Sends and receives the commands to 'Get the Board Index'
			AECGetBoardIndexResult vResult = new AECGetBoardIndexResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Only the given board is read. Any exception from indexing or reading is
					// returned as a runtime error.
					SaetAecReadAreaResult vResultAec = _SPDrv[pBoardIndex].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 17/03/2008.
		/// <summary>Gets free running counter.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>The free running counter.</returns>
		public AECGetFreeRunningCounterResult GetFreeRunningCounter(Int32 pBoardIndex)
		{
			// Sends and receives the commands to 'Get the Free Running Counter'
			AECGetFreeRunningCounterResult vResult = new AECGetFreeRunningCounterResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Single-board read. The counter is zeroed by ResetFreeRunningCounter and
					// written by WriteFreeRunningCounter.
					SaetAecReadAreaResult vResultAec = _SPDrv[pBoardIndex].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 19/03/2008.
		/// <summary>Gets actual dispensing comp.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>The actual dispensing comp.</returns>
		public AECGetActualDispensingCompResult GetActualDispensingComp(Int32 pBoardIndex)
		{
			AECGetActualDispensingCompResult vResult = new AECGetActualDispensingCompResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Single-board read; the result type alone selects which area is requested.
					SaetAecReadAreaResult vResultAec = _SPDrv[pBoardIndex].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 12/06/2009.
		/// <summary>Gets actual dispensing pump steps.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>The actual dispensing pump steps.</returns>
		public AECGetActualDispensingPumpStepsResult GetActualDispensingPumpSteps(Int32 pBoardIndex)
		{
			AECGetActualDispensingPumpStepsResult vResult = new AECGetActualDispensingPumpStepsResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Single-board read of the steps used by the dispense in progress.
					SaetAecReadAreaResult vResultAec = _SPDrv[pBoardIndex].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 28/05/2009.
		/// <summary>Gets pump steps.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>The pump steps.</returns>
		public AECGetPumpStepsResult GetPumpSteps(Int32 pBoardIndex)
		{
			AECGetPumpStepsResult vResult = new AECGetPumpStepsResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Single-board read of the pump steps area.
					SaetAecReadAreaResult vResultAec = _SPDrv[pBoardIndex].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}
		// Ended on 28/05/2009.


		//Added on 16/04/2010.
		/// <summary>Gets free bytes.</summary>
		/// <returns>The free bytes.</returns>
		public PCPGetFreeBytesResult GetFreeBytes()
		{
			// The parameterless overload always reads board 0.
			return GetFreeBytes(0);
		}


		//Added on 16/04/2010.
		/// <summary>Gets free bytes.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>The free bytes.</returns>
		public PCPGetFreeBytesResult GetFreeBytes(Int32 pBoardIndex)
		{
			PCPGetFreeBytesResult vResult = new PCPGetFreeBytesResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Single-board read of the free bytes area.
					SaetAecReadAreaResult vResultAec = _SPDrv[pBoardIndex].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 16/04/2010.
		/// <summary>Gets gravimetric report.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>The gravimetric report.</returns>
		public PCPGetGravimetricReportResult GetGravimetricReport(Int32 pBoardIndex)
		{
			PCPGetGravimetricReportResult vResult = new PCPGetGravimetricReportResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Single-board read of the gravimetric report.
					SaetAecReadAreaResult vResultAec = _SPDrv[pBoardIndex].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 06/05/2010.
		/// <summary>Gets external output on mask.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>The external output on mask.</returns>
		public PCPGetExtOutputOnMaskResult GetExtOutputOnMask(Int32 pBoardIndex)
		{
			PCPGetExtOutputOnMaskResult vResult = new PCPGetExtOutputOnMaskResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Single-board read of the external output mask.
					SaetAecReadAreaResult vResultAec = _SPDrv[pBoardIndex].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}
		

		//Added on 09/06/2010.
		/// <summary>Gets current temperature.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>The current temperature.</returns>
		public PCPGetCurrentTemperatureResult GetCurrentTemperature(Int32 pBoardIndex)
		{
			PCPGetCurrentTemperatureResult vResult = new PCPGetCurrentTemperatureResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Single-board read of the current temperature.
					SaetAecReadAreaResult vResultAec = _SPDrv[pBoardIndex].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 09/06/2010.
		/// <summary>Gets temperature report.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>The temperature report.</returns>
		public PCPGetTemperatureReportResult GetTemperatureReport(Int32 pBoardIndex)
		{
			PCPGetTemperatureReportResult vResult = new PCPGetTemperatureReportResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// Single-board read of the temperature report; ResetTemperatureReport rewrites
					// it.
					SaetAecReadAreaResult vResultAec = _SPDrv[pBoardIndex].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 29/06/2010.
		/// <summary>Gets current elevator position.</summary>
		/// <returns>The current elevator position.</returns>
		public PCPGetCurrentElevatorPositionResult GetCurrentElevatorPosition()
		{
			PCPGetCurrentElevatorPositionResult vResult = new PCPGetCurrentElevatorPositionResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					SaetAecReadAreaArgs vArgs = new SaetAecReadAreaArgs(vResult);
					// The elevator position is always read from board 0.
					SaetAecReadAreaResult vResultAec = _SPDrv[0].ReadArea(vArgs); // Changed on 26/08/2009.

					if (vResult.FromSaetAecReadAreaResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}

		#endregion


		//Added on 20/03/2008.
		/// <summary>Writes an agitation control word.</summary>
		/// <param name="pAgitationControlWord">The agitation control word.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteAgitationControlWord(AECWriteAgitationControlWordArgs pAgitationControlWord)
		{
			// Sends and receives the commands to 'Write Agitation Control Word'
			AECCmdResult vResult = new AECCmdResult();
			// Demo mode returns Ok without sending anything; this holds for every write below.
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pAgitationControlWord.BoardIndex < 0)
				{
					// A negative BoardIndex sends the same area to every board through the list
					// and merges all replies into one result.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pAgitationControlWord);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					// A zero or positive BoardIndex writes only that board.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pAgitationControlWord);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pAgitationControlWord.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 15/08/2006.
		//Added on 20/03/2008.
		/// <summary>Writes a settings control word.</summary>
		/// <param name="pSettingsControlWord">The settings control word.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteSettingsControlWord(AECWriteSettingsControlWordArgs pSettingsControlWord)
		{
			// Sends and receives the commands to 'Write Settings Control Word'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pSettingsControlWord.BoardIndex < 0)
				{
					// Negative index writes every board; otherwise only the given one.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pSettingsControlWord);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pSettingsControlWord);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pSettingsControlWord.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 21/03/2008.
		/// <summary>Writes an agitation time.</summary>
		/// <param name="pAgitationTime">The agitation time.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteAgitationTime(AECWriteAgitationTimeArgs pAgitationTime)
		{
			// Sends and receives the commands to 'Write Agitation Time'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pAgitationTime.BoardIndex < 0)
				{
					// Unlike the other broadcasts, boards are written one at a time. vArgs is
					// built once before the loop.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pAgitationTime);
					SendMessageResultList vResultAec = new SendMessageResultList();
					for (int i = 0; i < _SPDrv.Count; i++)
					{
						// BoardIndex is overwritten on the caller's args, so afterwards they hold
						// the last board's index.
						pAgitationTime.BoardIndex = i;
						vResultAec.Add(_SPDrv.WriteArea(pAgitationTime.BoardIndex, vArgs));
					}

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pAgitationTime);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pAgitationTime.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 21/03/2008.
		/// <summary>Writes a manual pump control word.</summary>
		/// <param name="pManualPumpControlWord">The manual pump control word.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteManualPumpControlWord(AECWriteManualPumpControlWordArgs pManualPumpControlWord)
		{
			// Sends and receives the commands to 'Write Manual Pump Control Word'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					// There is no negative-index branch here; BoardIndex is always passed to the
					// list as a single board.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pManualPumpControlWord);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pManualPumpControlWord.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 22/03/2008.
		/// <summary>Writes a manual pump speed.</summary>
		/// <param name="pManualPumpSpeed">The manual pump speed.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteManualPumpSpeed(AECWriteManualPumpSpeedArgs pManualPumpSpeed)
		{
			// Sends and receives the commands to 'Write Manual Pump Speed Word'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pManualPumpSpeed.BoardIndex < 0)
				{
					// Negative index writes every board; otherwise only the given one.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pManualPumpSpeed);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pManualPumpSpeed);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pManualPumpSpeed.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 19/04/2006.
		//Added on 26/03/2008.
		/// <summary>Writes an aec acceleration ramp start stop speed.</summary>
		/// <param name="pAccelerationRampStartStopSpeed">The acceleration ramp start stop speed.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteAECAccelerationRampStartStopSpeed(AECWriteAccelerationRampStartStopSpeedArgs pAccelerationRampStartStopSpeed)
		{
			// Sends and receives the commands to 'Acceleration Ramp - Start and Stop Speed'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pAccelerationRampStartStopSpeed.BoardIndex < 0)
				{
					// Negative index writes every board through the list; otherwise only the given
					// one.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pAccelerationRampStartStopSpeed);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pAccelerationRampStartStopSpeed);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pAccelerationRampStartStopSpeed.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 19/04/2006.
		//Added on 26/03/2008.
		/// <summary>Writes an aec deceleration ramp default boost time.</summary>
		/// <param name="pDecelerationRampDefaultBoostTime">The deceleration ramp default boost time.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteAECDecelerationRampDefaultBoostTime(AECWriteDecelerationRampDefaultBoostTimeArgs pDecelerationRampDefaultBoostTime)
		{
			// Sends and receives the commands to 'Deceleration Ramp - Default Boost Time'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pDecelerationRampDefaultBoostTime.BoardIndex < 0)
				{
					// Negative index writes every board through the list; otherwise only the given
					// one.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pDecelerationRampDefaultBoostTime);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pDecelerationRampDefaultBoostTime);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pDecelerationRampDefaultBoostTime.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 12/06/2009.
		/// <summary>Writes a saet ramps start stop speed.</summary>
		/// <param name="pRampsStartStopSpeed">The ramps start stop speed.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteSAETRampsStartStopSpeed(SAETWriteRampsStartStopSpeedArgs pRampsStartStopSpeed)
		{
			// Sends and receives the commands to 'Ramps - Start and Stop Speed'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pRampsStartStopSpeed.BoardIndex < 0)
				{
					// Negative index writes every board through the list; otherwise only the given
					// one.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pRampsStartStopSpeed);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pRampsStartStopSpeed);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pRampsStartStopSpeed.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 12/06/2009.
		/// <summary>Writes a saet default boost time.</summary>
		/// <param name="pDefaultBoostTime">The default boost time.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteSAETDefaultBoostTime(SAETWriteDefaultBoostTimeArgs pDefaultBoostTime)
		{
			// Sends and receives the commands to 'Ramps - Default Boost Time'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pDefaultBoostTime.BoardIndex < 0)
				{
					// Negative index writes every board through the list; otherwise only the given
					// one.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pDefaultBoostTime);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pDefaultBoostTime);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pDefaultBoostTime.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 22/03/2008.
		/// <summary>Writes a start dispensing.</summary>
		/// <param name="pStartDispensing">The start dispensing.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteStartDispensing(AECWriteStartDispensingArgs pStartDispensing)
		{
			// Sends and receives the commands to 'Write Start Dispensing'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					// There is no negative-index branch here; the dispense start always goes to
					// one board.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pStartDispensing);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pStartDispensing.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 24/03/2008.
		/// <summary>Writes a time out.</summary>
		/// <param name="pTimeOut">The time out.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteTimeOut(AECWriteTimeOutArgs pTimeOut)
		{
			// Sends and receives the commands to 'Write Time Out'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pTimeOut.BoardIndex < 0)
				{
					// Negative index writes every board through the list; otherwise only the given
					// one.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pTimeOut);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pTimeOut);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pTimeOut.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 24/03/2008.
		//Changed LSB and MSB bytes on 25/03/2008
		/// <summary>Writes a maximum simultaneous.</summary>
		/// <param name="pMaxSimultaneous">The maximum simultaneous.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteMaxSimultaneous(AECWriteMaxSimultaneousArgs pMaxSimultaneous)
		{
			// Sends and receives the commands to 'Write Max Simultaneous'
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pMaxSimultaneous.BoardIndex < 0)
				{
					// Negative index writes every board through the list; otherwise only the given
					// one.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pMaxSimultaneous);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pMaxSimultaneous);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pMaxSimultaneous.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 17/03/2008.
		/// <summary>Reset free running counter.</summary>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult ResetFreeRunningCounter()
		{
			AECCmdResult vResult = new AECCmdResult();

			try
			{
				// Writes a default-constructed args object. Its default values and BoardIndex
				// decide what is written, and WriteFreeRunningCounter then saves to EEPROM.
				vResult = WriteFreeRunningCounter(new AECWriteFreeRunningCounterArgs());
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 17/03/2008.
		//Added on 24/03/2008.
		/// <summary>Writes a free running counter.</summary>
		/// <param name="pFreeRunningCounter">The free running counter.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteFreeRunningCounter(AECWriteFreeRunningCounterArgs pFreeRunningCounter)
		{
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pFreeRunningCounter.BoardIndex < 0)
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pFreeRunningCounter);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pFreeRunningCounter);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pFreeRunningCounter.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}

				// Writing data inside EEPROM
				if (vResult.eResult == E_MessageResult.mrOk && _DemoMode == false)
				{
					// Reached only after a successful write outside demo mode. The EEPROM result
					// replaces the write result, so an EEPROM failure is what the caller sees.
					vResult = SaveDataOnEEProm();
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 27/08/2008.
		/// <summary>Writes an elevator can sensor delay.</summary>
		/// <param name="pElevatorCanSensorDelay">The elevator can sensor delay.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteElevatorCanSensorDelay(AECWriteElevatorCanSensorDelayArgs pElevatorCanSensorDelay)
		{
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pElevatorCanSensorDelay.BoardIndex < 0)
				{
					// Negative index writes every board through the list; no EEPROM save follows.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pElevatorCanSensorDelay);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pElevatorCanSensorDelay);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pElevatorCanSensorDelay.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}

			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 27/08/2008.
		/// <summary>Writes pumps boost time.</summary>
		/// <param name="pPumpsBoostTime">The pumps boost time.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WritePumpsBoostTime(AECWritePumpsBoostTimeArgs pPumpsBoostTime)
		{
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					// There is no negative-index branch here; the boost time always goes to one
					// board.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pPumpsBoostTime);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pPumpsBoostTime.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 01/09/2008.
		/// <summary>Writes an aec automatic unlock pump mask.</summary>
		/// <param name="pAutoUnlockPumpMask">The automatic unlock pump mask.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteAECAutoUnlockPumpMask(AECWriteAutoUnlockPumpMaskArgs pAutoUnlockPumpMask)
		{
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pAutoUnlockPumpMask.BoardIndex < 0)
				{
					// Negative index writes every board through the list; otherwise only the given
					// one.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pAutoUnlockPumpMask);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pAutoUnlockPumpMask);
					SendMessageResult vResultAec = _SPDrv.WriteArea(pAutoUnlockPumpMask.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 05/05/2009.
		/// <summary>Reset unlock pump mask.</summary>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult ResetUnlockPumpMask()
		{
			AECCmdResult vResult = new AECCmdResult();

			try
			{
				// Writes a default-constructed mask args object through
				// WriteAECAutoUnlockPumpMask.
				vResult = WriteAECAutoUnlockPumpMask(new AECWriteAutoUnlockPumpMaskArgs());
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}
		// Ended on 05/05/2009.


		//Added on 24/03/2008.
		/// <summary>Saves the data on ee prom.</summary>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult SaveDataOnEEProm()
		{
			// Has no demo-mode check and always asks every board in the list to save. InDemoMode
			// stays unset on this result.
			AECCmdResult vResult = new AECCmdResult();

			try
			{
				SendMessageResultList vResultAec = _SPDrv.SaveOnEEProm();

				// Succeeds only if the merged list of replies is accepted.
				if (vResult.FromSendMessageResultList(vResultAec) == false)
				{
					vResult.eResult = E_MessageResult.mrErrRuntimeException;
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 16/04/2010.
		/// <summary>Writes a volumetric dispense data.</summary>
		/// <param name="pVolumetricDispenseData">Information describing the pump ejection.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteVolumetricDispenseData(AECWriteVolumetricDispenseDataArgs pVolumetricDispenseData)
		{
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else
				{
					// The index is range-checked here before the driver is used. An out-of-range
					// index is returned as an IndexOutOfRangeException on the result, without
					// throwing.
					if (((pVolumetricDispenseData.BoardIndex >= 0) && (pVolumetricDispenseData.BoardIndex < _SPDrv.Count)))
					{
						// Starts as Ok so the loops run. Each loop stops before the next area once
						// one has failed.
						vResult.eResult = E_MessageResult.mrOk;

						// The board's communication type decides how the dispense data is split
						// into areas.
						switch (_SPDrv[pVolumetricDispenseData.BoardIndex].CommunicationType)
						{
							// ModBus writes each AEC memory word area at its own address, with the
							// area index choosing both the address and the words.
							case E_SaetAecCommunicationType.AEC_ModBus:
								{
									for (int vDoAecMemoryWordListWriteArea = 0; vDoAecMemoryWordListWriteArea < AECWriteVolumetricDispenseDataArgs.AECMemoryWordAreasCount; vDoAecMemoryWordListWriteArea++)
									{
										if (vResult.eResult != E_MessageResult.mrOk)
											break;

										SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pVolumetricDispenseData.GetAECAddress(vDoAecMemoryWordListWriteArea), pVolumetricDispenseData.ToAECMemoryWordList(vDoAecMemoryWordListWriteArea));
										SendMessageResult vResultAec = _SPDrv.WriteArea(pVolumetricDispenseData.BoardIndex, vArgs);

										if (vResult.FromSendMessageResult(vResultAec) == false)
										{
											vResult.eResult = E_MessageResult.mrErrRuntimeException;
										}
									}
									break;
								}
							// MPUSB writes each SAET area as raw byte args, with the area index
							// choosing the slice.
							case E_SaetAecCommunicationType.SAET_MPUSB:
								{
									for (int vDoSAETWriteArea = 0; vDoSAETWriteArea < AECWriteVolumetricDispenseDataArgs.SAETWriteAreaCount; vDoSAETWriteArea++)
									{
										if (vResult.eResult != E_MessageResult.mrOk)
											break;

										SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pVolumetricDispenseData.ToMPUSBWriteAreaArgs(vDoSAETWriteArea));
										SendMessageResult vResultAec = _SPDrv.WriteArea(pVolumetricDispenseData.BoardIndex, vArgs);

										if (vResult.FromSendMessageResult(vResultAec) == false)
										{
											vResult.eResult = E_MessageResult.mrErrRuntimeException;
										}
									}
									break;
								}
						}
					}
					else
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
						vResult.RunTimeException = new IndexOutOfRangeException();
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 16/04/2010.
		//Added on 21/04/2010: 
		//   The 'WriteJustSaetArea(PCPBaseWriteJustSaetArgs pArea)' is the base methods of every 
		//   'WriteXXX' methods, that are to be used to Write the saet data area.
		/// <summary>Writes a just saet area.</summary>
		/// <param name="pArea">The area.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteJustSaetArea(PCPBaseWriteJustSaetArgs pArea)
		{
			// Shared by the WriteXXX wrappers below that target the SAET data area. Any failure
			// ends up on the result.
			AECCmdResult vResult = new AECCmdResult();
			vResult.InDemoMode = _DemoMode;

			try
			{
				if (_DemoMode)
				{
					vResult.eResult = E_MessageResult.mrOk;
				}
				else if (pArea.BoardIndex < 0) // Send command to all boards.
				{
					// Negative BoardIndex sends the area to every board through the list and
					// merges the replies.
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pArea);
					SendMessageResultList vResultAec = _SPDrv.WriteArea(vArgs);

					if (vResult.FromSendMessageResultList(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
				else
				{
					SaetAecWriteAreaArgs vArgs = new SaetAecWriteAreaArgs(pArea);
					// Otherwise only the given board is written; its reply alone sets the result.
					SendMessageResult vResultAec = _SPDrv.WriteArea(pArea.BoardIndex, vArgs);

					if (vResult.FromSendMessageResult(vResultAec) == false)
					{
						vResult.eResult = E_MessageResult.mrErrRuntimeException;
					}
				}
			}
			catch (Exception e)
			{
				vResult.eResult = E_MessageResult.mrErrRuntimeException;
				vResult.RunTimeException = e;
			}

			return vResult;
		}


		//Added on 16/04/2010.
		/// <summary>Writes a free bytes.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteFreeBytes(PCPWriteFreeBytesArgs pArgs)
		{
			try
			{
				// WriteJustSaetArea catches its own exceptions, so failures normally come back on
				// the result.
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 16/04/2010.
		/// <summary>Writes an external agitation groups time.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteExternalAgitationGroupsTime(PCPWriteExternalAgitationGroupsTimeArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 16/04/2010.
		/// <summary>Writes a pump external group association.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WritePumpExternalGroupAssociation(PCPWritePumpExternalOutputAssociationArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 16/04/2010.
		/// <summary>Writes a scale weight.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteScaleWeight(PCPWriteScaleWeightArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 16/04/2010.
		/// <summary>Writes a gravimetric dispense data.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteGravimetricDispenseData(PCPWriteGravimetricDispenseDataArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 10/05/2010.
		/// <summary>Writes a gravimetric dispense enable cycle.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteGravimetricDispenseEnableCycle(PCPWriteGravimetricStartDispenseArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 10/05/2010.
		/// <summary>Set gravimetric dispense enable cycle.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult SetGravimetricDispenseEnableCycle(Int32 pBoardIndex)
		{
			try
			{
				// Passes true to set the enable cycle. ResetGravimetricDispenseEnableCycle passes
				// false for the same board.
				return WriteGravimetricDispenseEnableCycle(new PCPWriteGravimetricStartDispenseArgs(pBoardIndex, true));
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 11/05/2010.
		/// <summary>Reset gravimetric dispense enable cycle.</summary>
		/// <param name="pBoardIndex">Zero-based index of the board.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult ResetGravimetricDispenseEnableCycle(Int32 pBoardIndex)
		{
			try
			{
				// Same write as the set method, with false to clear the enable cycle.
				return WriteGravimetricDispenseEnableCycle(new PCPWriteGravimetricStartDispenseArgs(pBoardIndex, false));
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 11/05/2010.
		/// <summary>Writes a gravimetric suck back data.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteGravimetricSuckBackData(PCPWriteGravimetricSuckBackDataArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 18/05/2010.
		/// <summary>Writes an external outputs control word.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteExtOutputsControlWord(PCPWriteExtOutputsControlWordArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 18/05/2010.
		/// <summary>Writes a manual ext output.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteManualExtOutput(PCPWriteManualExtOutputArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 28/05/2010.
		/// <summary>Writes an ext groups minimum time off.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteExtGroupsMinTimeOff(PCPWriteExtGroupsMinTimeOffArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 09/06/2010.
		/// <summary>Writes an ext groups minimum time off.</summary>
		/// <param name="pMinTimeOff">The minimum time off.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteExtGroupsMinTimeOff(Int32 pMinTimeOff)
		{
			try
			{
				// Builds the args from the time value alone; the args decide the target board.
				PCPWriteExtGroupsMinTimeOffArgs vArgs = new PCPWriteExtGroupsMinTimeOffArgs(pMinTimeOff);
				return WriteJustSaetArea(vArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 28/05/2010.
		/// <summary>Writes a temperature maximum minimum trheshold.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteTemperatureMaxMinTrheshold(PCPWriteTemperatureMaxMinTrhesholdArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 09/06/2010.
		/// <summary>Writes a temperature report.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteTemperatureReport(PCPWriteTemperatureReportArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 09/06/2010.
		/// <summary>Resets the temperature report.</summary>
		/// <param name="pCurrentTemperature">The current temperature.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult ResetTemperatureReport(Int32 pCurrentTemperature)
		{
			try
			{
				// The current temperature is passed as both constructor values, so the report
				// restarts from it.
				PCPWriteTemperatureReportArgs vArgs = new PCPWriteTemperatureReportArgs(pCurrentTemperature, pCurrentTemperature);
				return WriteTemperatureReport(vArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 28/06/2010.
		/// <summary>Writes an elevator encoder time out.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteElevatorEncoderTimeOut(PCPWriteElevatorEncoderTimeOutArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 18/05/2010.
		/// <summary>Writes an elevator encoder time out.</summary>
		/// <param name="pTimeOutMSec">The time out in milliseconds.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteElevatorEncoderTimeOut(Int32 pTimeOutMSec)
		{
			try
			{
				// Only the timeout is set; the target board is whatever the args default to.
				PCPWriteElevatorEncoderTimeOutArgs vArgs = new PCPWriteElevatorEncoderTimeOutArgs();
				vArgs.TimeOutMSec = pTimeOutMSec;
				return WriteJustSaetArea(vArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 18/05/2010.
		/// <summary>Writes an elevator go to position value.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteElevatorGoToPositionValue(PCPWriteElevatorGoToPositionValueArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 29/06/2010.
		/// <summary>Writes an elevator go to position value.</summary>
		/// <param name="pSteps">The steps.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteElevatorGoToPositionValue(Int32 pSteps)
		{
			try
			{
				PCPWriteElevatorGoToPositionValueArgs vArgs = new PCPWriteElevatorGoToPositionValueArgs();
				// Only the steps are set; the target board is whatever the args default to.
				vArgs.Steps = pSteps;
				return WriteJustSaetArea(vArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		// Ended Added on 29/06/2010.


		//Added on 29/06/2010.
		/// <summary>Writes an elevator maximum height steps.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteElevatorMaxHeightSteps(PCPWriteElevatorMaxHeightStepsArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 29/06/2010.
		/// <summary>Writes an elevator maximum height steps.</summary>
		/// <param name="pSteps">The steps.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteElevatorMaxHeightSteps(Int32 pSteps)
		{
			try
			{
				PCPWriteElevatorMaxHeightStepsArgs vArgs = new PCPWriteElevatorMaxHeightStepsArgs();
				// Only the steps are set; the target board is whatever the args default to.
				vArgs.Steps = pSteps;
				return WriteJustSaetArea(vArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		// Ended Added on 29/06/2010.


		//Added on 29/06/2010.
		/// <summary>Writes the steps delay on an elevator can sensor.</summary>
		/// <param name="pArgs">The arguments.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteElevatorStepsDelayOnCanSensor(PCPWriteElevatorStepsDelayOnCanSensorArgs pArgs)
		{
			try
			{
				return WriteJustSaetArea(pArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 29/06/2010.
		/// <summary>Writes the steps delay on an elevator can sensor.</summary>
		/// <param name="pSteps">The steps.</param>
		/// <returns>An AECCmdResult.</returns>
		public AECCmdResult WriteElevatorStepsDelayOnCanSensor(Int32 pSteps)
		{
			try
			{
				PCPWriteElevatorStepsDelayOnCanSensorArgs vArgs = new PCPWriteElevatorStepsDelayOnCanSensorArgs();
				// Only the steps are set; the target board is whatever the args default to.
				vArgs.Steps = pSteps;
				return WriteJustSaetArea(vArgs);
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#region Open/Close connectiont

		//Added on 26/08/2009.
		/// <summary>Opens a connection.</summary>
		/// <param name="pSerialPortNNumbers">The serial port n numbers.</param>
		/// <returns>True if it succeeds, false if it fails.</returns>
		public virtual Boolean OpenConnection(List<Int32> pSerialPortNNumbers)
		{
			try
			{
				// Keeps the demo mode currently stored.
				return OpenConnection(pSerialPortNNumbers, _DemoMode);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 26/08/2009.
		/// <summary>Opens a connection.</summary>
		/// <param name="pSerialPortNNumber">The serial port n number.</param>
		/// <returns>True if it succeeds, false if it fails.</returns>
		public virtual Boolean OpenConnection(Int32 pSerialPortNNumber)
		{
			try
			{
				// Wraps the single port in a one-item list and keeps the current demo mode.
				return OpenConnection(new List<Int32>() { pSerialPortNNumber });
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 26/08/2009.
		/// <summary>Opens a connection.</summary>
		/// <param name="pPortNumber">The port number.</param>
		/// <param name="pDemoMode">true to demo mode.</param>
		/// <returns>True if it succeeds, false if it fails.</returns>
		public virtual Boolean OpenConnection(Int32 pPortNumber, Boolean pDemoMode)
		{
			try
			{
				// Wraps the single port in a one-item list and applies the given demo mode.
				return OpenConnection(new List<Int32>() { pPortNumber }, pDemoMode);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		// Added on 26/08/2009.
		/// <summary>Opens a connection.</summary>
		/// <param name="pPortNumbers">The port numbers.</param>
		/// <param name="pDemoMode">true to demo mode.</param>
		/// <returns>True if it succeeds, false if it fails.</returns>
		public virtual Boolean OpenConnection(List<Int32> pPortNumbers, Boolean pDemoMode)
		{
			try
			{
				Boolean vResult = false;

				// A null or empty list opens nothing, returns false and leaves IsConnected false.
				if (pPortNumbers != null && pPortNumbers.Count > 0)
				{
					// Demo mode is stored before anything else, so it stays set even if opening
					// later fails.
					_DemoMode = pDemoMode;
					Int32 vMPsCount = pPortNumbers.Count;
					E_SaetAecCommunicationType vDrvType = E_SaetAecCommunicationType.SAET_MPUSB;
					// The first port decides the driver type for every board. Positive means
					// ModBus; zero or negative means MPUSB.
					if (pPortNumbers[0] > 0)
					{
						vDrvType = E_SaetAecCommunicationType.AEC_ModBus;
					}
					else
					{
						vDrvType = E_SaetAecCommunicationType.SAET_MPUSB;
					}

					// Rebuilds the list with one driver per port before the ports are assigned, so
					// position i gets port i.
					_SPDrv.ReInitialize(vDrvType, vMPsCount, false);
					for (int i = 0; i < vMPsCount; i++)
					{
						_SPDrv[i].PortNumber = pPortNumbers[i];
					}

					// Port 0 or demo mode opens nothing. The result is then the demo flag, so port
					// 0 outside demo mode returns false.
					if (pPortNumbers[0] != 0 && _DemoMode == false) // Changed on 18/08/2009.
					{
						vResult = _SPDrv.OpenConnection();
					}
					else
					{
						vResult = _DemoMode;
					}
				}

				// Try to close connection before returning
				if (!vResult)
				{
					// Any failed open closes what the list may have opened. Close errors are
					// swallowed so false is still returned.
					try
					{
						_SPDrv.CloseConnection();
					}
					catch
					{
					}
				}

				// IsConnected always reflects the last open attempt.
				_IsConnected = vResult;
				return vResult;
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 26/08/2009.
		/// <summary>Opens a connection.</summary>
		/// <returns>True if it succeeds, false if it fails.</returns>
		public virtual Boolean OpenConnection()
		{
			// Uses the demo mode currently stored.
			return OpenConnection(_DemoMode);
		}


		//Added on 26/08/2009.
		/// <summary>Opens a connection.</summary>
		/// <param name="pDemoMode">true to demo mode.</param>
		/// <returns>True if it succeeds, false if it fails.</returns>
		public virtual Boolean OpenConnection(Boolean pDemoMode)
		{
			try
			{
				Boolean vResult = false;
				// Unlike the list overloads, the drivers and ports already in the list are reused
				// as they are.
				_DemoMode = pDemoMode;

				if (_DemoMode == false) // Changed on 18/08/2009.
				{
					vResult = _SPDrv.OpenConnection();
				}
				else
				{
					// Demo mode counts as connected without touching any port.
					vResult = true;
				}
				_IsConnected = vResult;

				return vResult;
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 26/08/2009.
		/// <summary>Closes the connection.</summary>
		public virtual void CloseConnection()
		{
			try
			{
				_SPDrv.CloseConnection();
				// Cleared only if closing did not throw.
				_IsConnected = false;
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 26/08/2009.
		/// <summary>Gets the available port numbers.</summary>
		/// <returns>An array of int.</returns>
		public virtual Int32[] GetAvailablePortNumbers()
		{
			try
			{
				return _SPDrv.GetAvailablePortNumbers();
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		//Added on 26/08/2009.
		/// <summary>Gets the available port numbers.</summary>
		/// <param name="pOnlyNotUsed">true to only not used.</param>
		/// <returns>An array of int.</returns>
		public virtual Int32[] GetAvailablePortNumbers(Boolean pOnlyNotUsed)
		{
			try
			{
				// The flag is passed through to the driver list unchanged.
				return _SPDrv.GetAvailablePortNumbers(pOnlyNotUsed);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		#endregion
		#region Some properties

		/// <summary>Gets or sets the sp driver.</summary>
		///
		/// <value>The sp driver.</value>
		public virtual SaetAecDrvList SPDrv
		{
			get
			{
				return _SPDrv;
			}
			set
			{
				// Replacing the list does not change IsConnected or DemoMode.
				_SPDrv = value;
			}
		}


		/// <summary>Gets or sets a value indicating whether the demo mode.</summary>
		///
		/// <value>true if demo mode, false if not.</value>
		public virtual Boolean DemoMode
		{
			get
			{
				return _DemoMode; // Changed on 26/08/2009.
			}
			set
			{
				// Only save it, for opening connection!
				_DemoMode = value;
			}
		}

		// Added on 26/08/2009.
		/// <summary>Gets or sets a value indicating whether this object is connected.</summary>
		///
		/// <value>true if this object is connected, false if not.</value>
		public virtual Boolean IsConnected
		{
			get
			{
				return _IsConnected;
			}

			set
			{
				_IsConnected = value;
			}
		}



		#endregion
		#region Internal Methods needed by class

		/// <summary>Initialises the class.</summary>
		protected virtual void InitializeClass()
		{
		} // function InitializeClass

		#endregion

		// Added on 26/08/2009.
		#region FindRightBoardIndexOrder

		/// <summary>Searches for the first right board index order.
		///        On some models, Dispensing Master (MP) have a power stabilization board
		///        (DCDC). The DCDC should uses index board 1, so the Dispensing Master board should
		///        uses index board 0.</summary>
		///
		/// <returns>True if it succeeds, false if it fails.</returns>
		public Boolean FindRightBoardIndexOrder()
		{
			// Every board must answer GetBoardIndex, and exactly one must report index 0. That
			// driver is moved to slot 0. For example, replies 1, 0 swap drivers 0 and 1; two zeros
			// or none return false with nothing moved.
			Boolean vResult = false;
			try
			{
				List<AECGetBoardIndexResult> vResults = new List<AECGetBoardIndexResult>(); ;
				vResult = true;

				Int32 vZeroIndexBoard = -1;
				Int32 vZeroIndexBoardCount = 0;

				// Stops at the first board whose index cannot be read, and the method then returns
				// false.
				for (Int32 i = 0; i < _SPDrv.Count && vResult != false; i++)
				{
					vResults.Add(GetBoardIndex(i));
					if (vResults[i].eResult == E_MessageResult.mrOk)
					{
						if (vResults[i].BoardIndex == 0)
						{
							vZeroIndexBoard = i;
							vZeroIndexBoardCount++;
						}
					}
					else
					{
						vResult = false;
					}
				}


				if (vResult)
				{
					vResult = false;
					if (vZeroIndexBoard >= 0 && vZeroIndexBoardCount == 1)
					{
						if (vZeroIndexBoard == 0)
						{
							vResult = true;
						}
						else
						{
							// The drivers are swapped rather than moved, so every other driver
							// keeps its slot and the list length is unchanged.
							ISaetAecMasterDrv vTemp = _SPDrv[0];
							_SPDrv[0] = _SPDrv[vZeroIndexBoard];
							_SPDrv[vZeroIndexBoard] = vTemp;

							vResult = true;
						}
					}
				}
			}
			catch
			{
				vResult = false;
			}

			return vResult;
		}
		#endregion

	} // class AECBoardCmdDrv

} // namespace TelbeLia
