using System;
using System.Xml.Serialization;

namespace VelvoVex
{
	/// <summary>
	/// Class that implements a volumetric threshold data item.
	/// </summary>
	[Serializable]
	public class VolumetricThresholdData : IVolumetricThresholdData
	{
		/// <summary>
		/// The milliliters.
		/// </summary>
		protected double _ML;

		/// <summary>
		/// If the volumetric threshold is uses the two-point calibration data.
		/// </summary>
		protected bool _HasPoints;

		/// <summary>
		/// The volumetric threshold parent.
		/// </summary>
		protected IVolumetricThresholdDataList _Parent;

		/// <summary>
		/// The speed percentage.
		/// </summary>
		protected double _SpeedPerc = 50;

		/// <summary>
		/// The tolerance percentage.
		/// </summary>
		protected double _TolerancePerc = 1;

		/// <summary>
		/// The calibration factor.
		/// </summary>
		protected double _Factor = 1;  //1.0 = 100%

		/// <summary>
		/// The calibration points list.
		/// </summary>
		protected VolumetricCalibrationPointList _Points = new VolumetricCalibrationPointList();


		/// <summary>
		/// Initializes a new instance of the <see cref="VolumetricThresholdData"/> class.
		/// </summary>
		public VolumetricThresholdData()
		{
			// Both constructors end with this hook, so a derived class sees all fields already
			// assigned when it runs.
			OnInitialize();
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="VolumetricThresholdData"/> class.
		/// </summary>
		/// <param name="pML">The ML.</param>
		/// <param name="pSpeedPerc">The speed perc.</param>
		/// <param name="pTolerancePerc">The tolerance perc.</param>
		/// <param name="pFactor">The factor.</param>
		/// <param name="pHasPoints">If set to <c>true</c> [has points].</param>
		public VolumetricThresholdData(double pML, double pSpeedPerc, double pTolerancePerc, double pFactor, bool pHasPoints)
		{
			_ML = pML;
			_SpeedPerc = pSpeedPerc;
			_TolerancePerc = pTolerancePerc;
			// A factor of 1 means 100%. Zero or negative factors are stored but ignored when steps
			// are calculated.
			_Factor = pFactor;
			_HasPoints = pHasPoints;
			OnInitialize();
		}


		/// <summary>
		/// Called when this object is initializing.
		/// </summary>
		protected virtual void OnInitialize()
		{

		}


		/// <summary>
		/// Gets or sets the milliliters of the threshold.
		/// </summary>
		/// <value>The milliliters.</value>
		public virtual double ML
		{
			get { return _ML; }
			set { _ML = value; }
		}


		/// <summary>
		/// Gets or sets the speed percentage of the threshold.
		/// </summary>
		/// <value>The speed percent.</value>
		public virtual double SpeedPerc
		{
			get { return _SpeedPerc; }
			set { _SpeedPerc = value; }
		}



		/// <summary>
		/// Gets or sets the tolerance percentage of the threshold.
		/// </summary>
		/// <value>The tolerance perc.</value>
		public virtual double TolerancePerc
		{
			get { return _TolerancePerc; }
			set { _TolerancePerc = value; }
		}


		/// <summary>
		/// Gets or sets the calibration factor of the threshold.
		/// </summary>
		/// <value>The factor.</value>
		public virtual double Factor
		{
			get { return _Factor; }
			set { _Factor = value; }
		}



		/// <summary>
		/// Gets true if this volumetric calibration item has calibration points from two-point calibration.
		/// </summary>
		public virtual bool HasPoints
		{
			get { return _HasPoints; }
			set { _HasPoints = value; }
		}


		/// <summary>
		/// Gets or sets the list of two-point calibration pairs.
		/// </summary>
		/// <value>The points.</value>
		public virtual VolumetricCalibrationPointList Points
		{
			get { return _Points; }
			set { _Points = value; }
		}


		/// <summary>
		/// Gets or sets the volumetric calibration threshold parent.
		/// </summary>
		/// <value>The parent.</value>
		[XmlIgnore()]
		public virtual IVolumetricThresholdDataList Parent
		{
			get { return _Parent; }
			set { _Parent = value; }
		}

		/// <summary>
		/// Compares the ML in a ascending order way.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>1 if x > y, 0 if x = y, -1 if x &lt; y</returns>
		public static int CompareByMLASC(IVolumetricThresholdData x, IVolumetricThresholdData y)
		{
			try
			{
				int iReturn = 0;

				if (x.ML < y.ML)
				{
					iReturn = -1;
				}
				else if (x.ML > y.ML)
				{
					iReturn = 1;
				}
				else
				{
					iReturn = 0;
				}


				return iReturn;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}



		/// <summary>
		/// Compares the ML property in a descending order way.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>-1 if x > y, 0 if x = y, 1 if x &lt; y</returns>
		public static int CompareByMLDESC(IVolumetricThresholdData x, IVolumetricThresholdData y)
		{
			return CompareByMLASC(x, y) * (-1);
		}


		/// <summary>
		/// Calculates the steps for a given dispensing in millilitres
		/// </summary>
		/// <param name="pReqML"></param>
		/// <returns></returns>
		public virtual int CalculateSteps(double pReqML)
		{
			try
			{
				double dReturn = 0;

				if (_HasPoints == true && _Points.Count > 0)
				{
					bool bResult = false;

					// This sorts the stored Points list in place, so callers see it reordered by
					// ML after any step calculation.
					_Points.OrderByML(E_SortingMode.Ascendent);

					VolumetricCalibrationPoint vnLowerPair = new VolumetricCalibrationPoint(0, 0);
					VolumetricCalibrationPoint vnUpperPair = new VolumetricCalibrationPoint(0, 0);

					// Finds the first point with ML at or above the request. The point before it
					// becomes the lower bound. If the first point already qualifies, the lower
					// bound stays at (0 ml, 0 steps).
					for (int i = 0; i < _Points.Count && bResult == false; i++)
					{
						if (_Points[i].ML >= pReqML)
						{
							bResult = true;
							vnUpperPair = _Points[i];
							if (i != 0)
							{
								vnLowerPair = _Points[i - 1];
							}
						}
					}

					double dLowerSteps = vnLowerPair.Steps;
					double dUpperSteps = vnUpperPair.Steps;
					// Steps are swapped if needed, so the lower bound never has more steps than
					// the upper one.
					if (dLowerSteps > dUpperSteps)
					{
						double dAlpha = dLowerSteps;
						dLowerSteps = dUpperSteps;
						dUpperSteps = dAlpha;
					}

					// && binds tighter than ||. So an exact ML match returns the upper point's
					// steps directly, even when no bracketing point was found.
					if (bResult && vnUpperPair.ML == vnLowerPair.ML || pReqML == vnUpperPair.ML)
					{
						dReturn = dUpperSteps;
					}
					else if (bResult)
					{
						// Linear interpolation. For points (10 ml, 1000) and (20 ml, 2100), a
						// request for 15 ml gives slope 110 and 1000 + 110 * 5 = 1550 steps. A
						// request for 5 ml against a first point of (10 ml, 1000) gives 500 steps.
						double dSlope = (dUpperSteps - dLowerSteps) / (vnUpperPair.ML - vnLowerPair.ML);
						dReturn = dSlope * (pReqML - vnLowerPair.ML) + dLowerSteps;
					}
					else
					{
						if (_Points.Count > 1)
						{
							if (pReqML > _Points[_Points.Count - 1].ML)
							{
								vnUpperPair = _Points[_Points.Count - 1];
								vnLowerPair = _Points[_Points.Count - 2];


								// Extrapolation past the last point is allowed only if the last
								// two points are more than 10 ml apart and the lower one is above
								// a third of the upper. For example, 20 ml and 50 ml qualify (30 >
								// 10 and 20 > 16.7), but 10 ml and 50 ml do not.
								bResult = ((vnUpperPair.ML - vnLowerPair.ML) > 10) && (vnLowerPair.ML > (vnUpperPair.ML / 3.0));

							}

							if (bResult)
							{
								double dSlope = (vnUpperPair.Steps - vnLowerPair.Steps) / (vnUpperPair.ML - vnLowerPair.ML);
								dReturn = dSlope * (pReqML - vnLowerPair.ML) + vnLowerPair.Steps;
							}
							else
							{
								// Falls back to the default per-ml rate. That rate throws in this
								// base class, so a derived class must supply it.
								dReturn = DefaultVolumetricCalibration * pReqML;
							}
						}
						else
						{
							dReturn = DefaultVolumetricCalibration * pReqML;
						}
					}
				}
				else
				{
					dReturn = DefaultVolumetricCalibration * pReqML;
				}

				if (_Factor > 0)
				{
					// For example, 1550 steps with factor 1.1 gives 1409.09.
					dReturn = dReturn / _Factor;
				}


				// Math.Round with no mode rounds halves to even, so 1408.5 becomes 1408 and 1409.5
				// becomes 1410.
				return (int)Math.Round(dReturn, 0);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}



		#region IVolumetricThresholdData Members

		/// <summary>
		/// Gets the max speed; derived items provide the value.
		/// </summary>
		/// <value>The max speed.</value>
		public virtual double MaxSpeed
		{
			// Both members throw here. Derived items must override them before CalculateSteps can
			// use its fallback path.
			get { throw new NotSupportedException(); }
		}

		/// <summary>
		/// Gets the default volumetric calibration; derived items provide the value.
		/// </summary>
		/// <value>The default volumetric calibration.</value>
		public virtual double DefaultVolumetricCalibration
		{
			get { throw new NotSupportedException(); }
		}

		#endregion
	}
}
