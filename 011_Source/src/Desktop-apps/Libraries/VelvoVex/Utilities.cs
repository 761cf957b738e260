/*
 * Checks a dispensing formula against the dispenser before dispensing. Each component is mapped to
 * one or more canisters, missing colorant data is filled in from the canister association, and
 * level, purge and data problems are gathered into a ControlFormulaResult. The formula is changed
 * in place: circuits, canister lists, Sw, colorant codes and IDs are written back to its
 * components. A multi-canister component goes first to the dispenser's custom optimization; if
 * that declines, the amount is split evenly, dropping canisters until each share fits.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelvoVex
{
	/// <summary>
	/// Class that contains a variety of general utilities
	/// </summary>
	public static class Utilities
	{
		#region "Shared canister request utilities"

		/// <summary>
		/// Gets or sets the shared canister request ok interval seconds.
		/// </summary>
		/// <value>The shared canister request interval seconds.</value>
		public static double SharedCanisterRequestOkIntervalSeconds = 150;

		/// <summary>
		/// Gets or sets the shared canister request failed interval seconds.
		/// </summary>
		/// <value>The shared canister request failed interval seconds.</value>
		public static double SharedCanisterRequestFailedIntervalSeconds = 10;

		#endregion


		#region "Formula disposition utilities"


		/// <summary>
		/// Manages a set of dispositions requests.
		/// </summary>
		/// <param name="pFormula">The formula to control.</param>
		/// <param name="pDrv">The dispenser.</param>
		/// <returns>The formula control status.</returns>
		public static ControlFormulaResult ControlFormula(DispensingFormula pFormula, VDispenser pDrv)
		{
			try
			{
				// The status starts at Ok, and each check below replaces it only with a status
				// that compares higher, so the most severe status reached is kept.
				ControlFormulaResult eResult = new ControlFormulaResult();

				pDrv.ManageDispensingType(pFormula);

				eResult.eResult = E_ControlFormulaResult.Ok;

				if (pDrv.ManageCanisters)
				{
					CanisterList pCanx = pDrv.Canisters;
					for (int i = 0; i < pFormula.Count; i++)
					{
						// Components dispensed externally get no canister, level or purge checks.
						if (pFormula[i].DispenseExternally == false)
						{
							if (pFormula[i].CanisterList != null)
							{
								// Any split left from an earlier run is cleared so it can't carry
								// over into this one.
								pFormula[i].CanisterList.Clear();
							}

							bool bResult = false;
							int nCirSel = 0;
							bool bByColorant = false;
							List<int> lsFounds = new List<int>();
							// Canisters are looked up in this order: by colorant code, narrowed by
							// colorant ID; then by colorant ID alone; and only if neither finds a
							// canister, by the component's circuit.
							if ((pFormula[i].ColorantCode != "" || pFormula[i].ColorantID > 0))
							{
								if (pFormula[i].ColorantCode != "")
								{
									lsFounds = pCanx.GetAssociatedCanisters(pFormula[i].ColorantCode);
									if (lsFounds.Count > 0 && pFormula[i].ColorantID > 0)
									{

										// Walks backwards so RemoveAt doesn't shift entries not
										// yet checked; canisters whose association has no ID (0 or
										// less) are kept.
										for (int j = lsFounds.Count - 1; j >= 0; j--)
										{
											if (pCanx[lsFounds[j]].Association.ColorantID > 0 && pCanx[lsFounds[j]].Association.ColorantID != pFormula[i].ColorantID)
											{
												lsFounds.RemoveAt(j);
											}
										}
									}
								}

								if (lsFounds.Count == 0 && pFormula[i].ColorantID > 0)
								{
									lsFounds = pCanx.GetAssociatedCanisters(pFormula[i].ColorantID);
								}

								bByColorant = (lsFounds.Count > 0);

							}
							if (bByColorant == false)
							{
								// Circuits are 1-based, so circuit 3 maps to canister index 2; a
								// value outside 1..Count gives no candidate and ends as a data
								// error.
								if (pFormula[i].Circuit > 0 && pFormula[i].Circuit <= pCanx.Count)
								{
									lsFounds.Add(pFormula[i].Circuit - 1);
								}
							}

							if (lsFounds.Count > 0)
							{
								//optimized custom multicanister strategy variables
								double dMlPerCanister = 0;

								//set Sw
								if (pFormula[i].Sw <= 0 || pFormula[i].Sw == 1.0d)
								{
									// An Sw of 0 or less, or exactly 1.0, is treated as unset and
									// replaced by the first candidate's colorant SW when that is
									// positive.
									if (pCanx[lsFounds[0]].Association.ColorantSW > 0)
									{
										pFormula[i].Sw = pCanx[lsFounds[0]].Association.ColorantSW;
									}
								}

								if (pFormula[i].ColorantCode == "")
								{
									pFormula[i].ColorantCode = pCanx[lsFounds[0]].Association.ColorantCode;
								}
								if (pFormula[i].ColorantID <= 0)
								{
									pFormula[i].ColorantID = pCanx[lsFounds[0]].Association.ColorantID;
								}

								if (lsFounds.Count == 1)
								{
									nCirSel = pCanx[lsFounds[0]].Circuit;
									pFormula[i].Circuit = nCirSel;
									if (pCanx[lsFounds[0]].LocalData.CanDispense(pFormula[i].ReqMl) == false)
									{
										eResult.CircuitsInLevelAlarm.Add(nCirSel);
										eResult.CompsInLevelAlarm.Add(i);
										if (eResult.eResult < E_ControlFormulaResult.NotAvailable)
										{
											eResult.eResult = E_ControlFormulaResult.NotAvailable;
										}
									}
								}
								else
								{
									//Optimized version for custom multicanister optimization
									bool dResult = pDrv.DispenserMultiCanisterCustomOptimization(pDrv, pFormula, i, ref nCirSel, lsFounds);

									if (dResult == false)
									{

										// When the custom optimization declines, the preferred
										// canister is the one with the highest available level;
										// the strict comparison keeps the first canister on a tie.
										double MaxLevel = double.MinValue;
										int cirSelIndex = 0;

										bResult = true;
										for (int j = 0; j < lsFounds.Count; j++)
										{
											if (pCanx[lsFounds[j]].LocalData.AvailableLevel > MaxLevel)
											{
												MaxLevel = pCanx[lsFounds[j]].LocalData.AvailableLevel;
												nCirSel = pCanx[lsFounds[j]].Circuit;
												cirSelIndex = j;
											}
										}

										//try different multicanister strategies

										bResult = pDrv.Calibration.MultiCanister.CanDispenseMultiCanister(pFormula[i].ReqMl, pFormula.DispensingType);


										if (bResult)
										{
											// For gravimetric formulas the security ML is taken
											// off the amount to split, and it is later added back
											// only to the preferred canister's share.
											double dReqMlToAss = 0;

											switch (pFormula.DispensingType)
											{
												case E_DispensingType.Volumetric:
												case E_DispensingType.Combined:
												case E_DispensingType.Other:
												case E_DispensingType.NotSet:
													dReqMlToAss = pFormula[i].ReqMl;
													break;

												case E_DispensingType.Gravimetric:
													dReqMlToAss = pFormula[i].ReqMl - pDrv.Calibration.MultiCanister.GravimetricSecurityML;
													break;
											}

											bool ok = false;
											List<int> availableCanisterIndexes = new List<int>();
											List<int> nextCanisterIndexes = new List<int>();

											//try N assignment from N to 1
											for (int j = 0; j < lsFounds.Count; j++)
											{
												availableCanisterIndexes.Add(lsFounds[j]);
											}

											// Tries a split across all candidates, then one fewer
											// each time. A failed pass removes the canister with
											// the lowest available level, so k equals the list
											// count at every check. Example: 30 ml over A, B and C
											// asks 10 from each; if one can't dispense 10 and B
											// has the lowest level, B is removed and A and C are
											// asked for 15 each.
											for (int k = availableCanisterIndexes.Count; k > 0 && !ok; k--)
											{
												dMlPerCanister = dReqMlToAss / k;
												ok = true;

												for (int j = 0; j < availableCanisterIndexes.Count && ok != false; j++)
												{
													Canister can = pDrv.Canisters[availableCanisterIndexes[j]];
													double perCanisterMl = dMlPerCanister;

													if (pFormula[i].DispensingType == E_DispensingType.Gravimetric && nCirSel == pCanx[availableCanisterIndexes[j]].Circuit)
													{
														perCanisterMl += pDrv.Calibration.MultiCanister.GravimetricSecurityML;
													}
													// A linked secondary canister is checked against the
													// component's whole ReqMl rather than a share.
													if (can.Settings.IsLinkedSecondaryCanister)
													{
														perCanisterMl = pFormula[i].ReqMl;
													}

													if (!can.LocalData.CanDispense(perCanisterMl))
													{
														ok = false;
													}
												}



												if (!ok)
												{
													double minLevel = double.MaxValue;
													int minCanisterIndex = 0;
													for (int j = 0; j < availableCanisterIndexes.Count; j++)
													{
														// Because the comparison is <=, the last canister
														// among those tied for the lowest level is the one
														// dropped.
														if (pCanx[availableCanisterIndexes[j]].LocalData.AvailableLevel <= minLevel)
														{
															minLevel = pCanx[availableCanisterIndexes[j]].LocalData.AvailableLevel;
															minCanisterIndex = j;
														}
													}
													nextCanisterIndexes.Add(availableCanisterIndexes[minCanisterIndex]);
													availableCanisterIndexes.RemoveAt(minCanisterIndex);
												}
											}


											if (ok)
											{

												// Ending with fewer canisters than candidates is
												// reported as NotOptimized only when the dispenser
												// is set to advise it.
												if (availableCanisterIndexes.Count < lsFounds.Count && pDrv.AdviseIfNotOptimizedMultiCanister)
												{
													eResult.CompsNotOptimized.Add(i);
													if (eResult.eResult < E_ControlFormulaResult.NotOptimized)
													{
														eResult.eResult = E_ControlFormulaResult.NotOptimized;
													}
												}

												// If the split ends on a single canister, no
												// canister list is built and the component keeps
												// nCirSel as its circuit.
												if (availableCanisterIndexes.Count == 1)
												{
													bResult = false;
												}
												else
												{
													bResult = true;


													if (pFormula[i].CanisterList == null)
													{
														pFormula[i].CanisterList = new DispensingCanisterList(pFormula[i]);
													}

													pFormula[i].CanisterList.Clear();

													// The preferred circuit goes first in the list; if
													// it was dropped, index 0 stays and the first
													// remaining canister leads. Every entry gets the
													// same dMlPerCanister.
													cirSelIndex = 0;

													for (int j = 0; j < availableCanisterIndexes.Count; j++)
													{
														if (nCirSel == pCanx[availableCanisterIndexes[j]].Circuit)
														{
															cirSelIndex = j;
															break;
														}
													}

													pFormula[i].CanisterList.Add(new DispensingCanister(pFormula[i].CanisterList,
														pCanx[availableCanisterIndexes[cirSelIndex]].Circuit, dMlPerCanister));

													for (int j = 0; j < availableCanisterIndexes.Count; j++)
													{
														if (j != cirSelIndex)
														{
															pFormula[i].CanisterList.Add(new DispensingCanister(pFormula[i].CanisterList,
																pCanx[availableCanisterIndexes[j]].Circuit, dMlPerCanister));
														}


													}

												}
											}
											else
											{
												// When no split fits, every candidate circuit is
												// reported in level alarm, not only the canisters
												// that fell short.
												eResult.CompsInLevelAlarm.Add(i);

												for (int j = 0; j < lsFounds.Count; j++)
												{
													eResult.CircuitsInLevelAlarm.Add(pCanx[lsFounds[j]].Circuit);
												}

												if (eResult.eResult < E_ControlFormulaResult.NotAvailable)
												{
													eResult.eResult = E_ControlFormulaResult.NotAvailable;
												}

											}

										}
										else
										{
											// When multi-canister dispensing isn't allowed for
											// this amount, only the preferred canister is checked,
											// for the full ReqMl.
											if (!pCanx.GetItemFromCircuit(nCirSel).LocalData.CanDispense(pFormula[i].ReqMl))
											{
												eResult.CircuitsInLevelAlarm.Add(nCirSel);
												eResult.CompsInLevelAlarm.Add(i);
												if (eResult.eResult < E_ControlFormulaResult.NotAvailable)
												{
													eResult.eResult = E_ControlFormulaResult.NotAvailable;
												}
											}
										}
									}
									// This also runs when the custom optimization succeeded;
									// nCirSel then holds the circuit it returned through the ref
									// argument.
									pFormula[i].Circuit = nCirSel;
								}

							}
							else
							{
								// A component with no candidate canister at all is a data error.
								eResult.CompsDataError.Add(i);
								if (eResult.eResult < E_ControlFormulaResult.DataError)
								{
									eResult.eResult = E_ControlFormulaResult.DataError;
								}
							}
						}
					}

					// Purge alarms are checked only when no component had a data error and the
					// formula is not itself a purge formula.
					if (pDrv.PurgeSettings != null && eResult.CompsDataError.Count == 0 && pFormula.IsPurgeFormula == false)
					{

						// revisa la alarma de purga de los componentes
						for (int i = 0; i < pFormula.Count; i++)
						{
							if (pFormula[i].DispenseExternally == false)
							{
								// Single-canister components check their own circuit; split
								// components report each circuit in purge alarm but add the
								// component index only once.
								if (pFormula[i].IsMultiCanister == false)
								{
									if (pDrv.PurgeSettings.GetItemFromCircuit(pFormula[i].Circuit).IsInAlarm())
									{
										if (eResult.eResult < E_ControlFormulaResult.InPurgeAlarm)
										{
											eResult.eResult = E_ControlFormulaResult.InPurgeAlarm;
										}
										eResult.CompsInPurgeAlarm.Add(i);
										eResult.CircuitsInPurgeAlarm.Add(pFormula[i].Circuit);
									}
								}
								else
								{
									bool alarm = false;

									for (int j = 0; j < pFormula[i].CanisterList.Count; j++)
									{
										if (pDrv.PurgeSettings.GetItemFromCircuit(pFormula[i].CanisterList[j].Circuit).IsInAlarm())
										{
											eResult.CircuitsInPurgeAlarm.Add(pFormula[i].CanisterList[j].Circuit);
											alarm = true;
										}
									}


									if (alarm)
									{
										eResult.CompsInPurgeAlarm.Add(i);
										if (eResult.eResult < E_ControlFormulaResult.InPurgeAlarm)
										{
											eResult.eResult = E_ControlFormulaResult.InPurgeAlarm;
										}
									}
								}
							}
						}// end for

					}// end if
				}
				else
				{
					for (int i = 0; i < pFormula.Count; i++)
					{
						// Without canister management, any non-external component with no circuit
						// sets DataError directly, without the severity comparison.
						if (pFormula[i].DispenseExternally == false && pFormula[i].Circuit <= 0)
						{
							eResult.eResult = E_ControlFormulaResult.DataError;
						}
					}
				}

				// CompsInAlarm concatenates the three lists, so a component in both level and
				// purge alarm appears twice; data errors add no circuits to CircuitsInAlarm.
				eResult.CompsInAlarm.AddRange(eResult.CompsInLevelAlarm);
				eResult.CompsInAlarm.AddRange(eResult.CompsInPurgeAlarm);
				eResult.CompsInAlarm.AddRange(eResult.CompsDataError);

				eResult.CircuitsInAlarm.AddRange(eResult.CircuitsInLevelAlarm);
				eResult.CircuitsInAlarm.AddRange(eResult.CircuitsInPurgeAlarm);

				return eResult;
			}

			catch (Exception ex)
			{
				throw ex;
			}
		}


		#endregion
	}
}
