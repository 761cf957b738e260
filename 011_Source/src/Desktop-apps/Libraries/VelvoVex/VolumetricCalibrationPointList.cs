using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace VelvoVex
{
	/// <summary>
	/// Represents a two-point volumetric calibration data item.
	/// </summary>
	[Serializable]
	[Guid("1D53A3E8-E51A-96C7-944E-E72A2963F938")]  //COM guid
	[ClassInterface(ClassInterfaceType.None)]
	public class VolumetricCalibrationPoint : ComVolumetricCalibrationPointInterface
	{
		/// <summary>
		/// Steps is a double here, but AddItemValues only accepts whole steps.
		/// </summary>
		private double _ML;
		private double _Steps;

		/// <summary>
		/// Initializes a new instance of the <see cref="VolumetricCalibrationPoint"/> class.
		/// </summary>
		public VolumetricCalibrationPoint()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VolumetricCalibrationPoint"/> class.
		/// </summary>
		/// <param name="pML">The P ML.</param>
		/// <param name="pSteps">The P steps.</param>
		public VolumetricCalibrationPoint(double pML, double pSteps)
		{
			_ML = pML;
			_Steps = pSteps;
		}

		/// <summary>
		/// Gets or sets the milliliters.
		/// </summary>
		/// <value>The milliliters.</value>
		public double ML
		{
			get { return _ML; }
			set { _ML = value; }
		}

		/// <summary>
		/// Gets or sets the steps.
		/// </summary>
		/// <value>The steps.</value>
		public double Steps
		{
			get { return _Steps; }
			set { _Steps = value; }
		}

		/// <summary>
		/// Compares the by ML in an ascendent ordering way.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>1 if x > y, 0 if x = y, -1 if x &lt; y</returns>
		public static int CompareByMLASC(VolumetricCalibrationPoint x, VolumetricCalibrationPoint y)
		{
			try
			{
				int iReturn = 0;

				// Works on ML alone, so two points with equal ML compare as equal whatever their
				// steps are. A NaN ML compares equal to everything.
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
		/// Compares the by ML in a descendent ordering way.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>-1 if x > y, 0 if x = y, 1 if x &lt; y</returns>
		public static int CompareByMLDESC(VolumetricCalibrationPoint x, VolumetricCalibrationPoint y)
		{
			// Negating the ascending result reverses the order: x = 5 and y = 8 gives -1, which
			// becomes 1.
			return CompareByMLASC(x, y) * (-1);
		}
	}

	/// <summary>
	/// Contains a group of two-point volumetric calibration data items.
	/// </summary>
	[Serializable]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("1D53A3C8-E51A-69C7-944E-E7262123F128")]
	// COM Guid

	public class VolumetricCalibrationPointList : List<VolumetricCalibrationPoint>, ComVolumetricCalibrationPointListInterface
	{
		#region IComVolumetricCalibrationPointList Members

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			// Clear and Count hide the List members without overriding them, to satisfy the COM
			// interface. Code holding a List<VolumetricCalibrationPoint> reference calls the base
			// versions, with the same effect.
			base.Clear();
		}

		/// <summary>
		/// Gets the count.
		/// </summary>
		public int Count
		{
			get { return base.Count; }
		}

		/// <summary>
		/// Gets the item.
		/// </summary>
		/// <param name="pIndex">Index of the P.</param>
		/// <returns></returns>
		public VolumetricCalibrationPoint GetItem(int pIndex)
		{
			// Indexes are 0-based. An out-of-range index throws ArgumentOutOfRangeException.
			return base[pIndex];
		}


		/// <summary>
		/// Sets the item.
		/// </summary>
		/// <param name="pComp">The P comp.</param>
		/// <param name="pIndex">Index of the P.</param>
		public void SetItem(VolumetricCalibrationPoint pComp, int pIndex)
		{
			base[pIndex] = pComp;
		}

		/// <summary>
		/// Adds the item.
		/// </summary>
		/// <param name="pComp">The P comp.</param>
		public void AddItem(VolumetricCalibrationPoint pComp)
		{
			Add(pComp);
		}

		/// <summary>
		/// Adds the item values.
		/// </summary>
		/// <param name="pML">The milliliters.</param>
		/// <param name="pSteps">The steps.</param>
		public void AddItemValues(double pML, int pSteps)
		{

			try
			{
				// The int steps value is widened to double when the point is created.
				VolumetricCalibrationPoint vc = new VolumetricCalibrationPoint(pML, pSteps);
				this.Add(vc);
				vc = null;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Removes the item.
		/// </summary>
		/// <param name="pIndex">Index of the P.</param>
		public void RemoveItem(int pIndex)
		{
			RemoveAt(pIndex);
		}

		/// <summary>
		/// Sorts the "ML" property in a given ordering way.
		/// </summary>
		/// <param name="pSortingMode">The P sorting mode.</param>
		/// <returns></returns>
		public bool OrderByML(E_SortingMode pSortingMode)
		{
			bool bResult = false;

			try
			{
				if (pSortingMode == E_SortingMode.Ascendent)
				{
					// List.Sort is not stable, so points with the same ML may change places.
					base.Sort(VolumetricCalibrationPoint.CompareByMLASC);
				}
				else if (pSortingMode == E_SortingMode.Descendent)
				{
					base.Sort(VolumetricCalibrationPoint.CompareByMLDESC);
				}

				// Any sorting mode other than the two handled ones leaves the order unchanged and
				// still returns true.
				bResult = true;
			}
			catch
			{
				bResult = false;
			}

			return bResult;
		}


		#endregion
	}
}
