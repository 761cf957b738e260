using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
	public delegate void CalibrationStopEventHandler(object sender, CalibrationStopEventArgs e);
	/// <summary>
	/// Provides information about a finished calibration.
	/// </summary>
	[Serializable]
	[Guid("1D56D8E8-E51A-69C7-944E-E72A8884F988")]
	[ClassInterface(ClassInterfaceType.None)]
	public class CalibrationStopEventArgs : ComCalibrationStopEventArgsInterface
	{
		private double _DispensedML;
		private double _DispensedG;
		/// <summary>
		/// This starts as an empty start record, not null, so IsInTolerance works on a default
		/// instance. That record's type is the enum default and all its bounds are zero.
		/// </summary>
		private CalibrationStartEventArgs _ReferredCalibration = new CalibrationStartEventArgs();


		/// <summary>
		/// Initializes a new instance of the <see cref="CalibrationStopEventArgs"/> class.
		/// </summary>
		public CalibrationStopEventArgs() { }


		/// <summary>
		/// Initializes a new instance of the <see cref="CalibrationStopEventArgs"/> class.
		/// </summary>
		/// <param name="pDispensedML">The dispensed ML.</param>
		/// <param name="pDispensedG">The dispensed G.</param>
		/// <param name="pReferred">The referred calibration.</param>
		public CalibrationStopEventArgs(double pDispensedML, double pDispensedG, CalibrationStartEventArgs pReferred)
		{
			_DispensedML = pDispensedML;
			_DispensedG = pDispensedG;
			_ReferredCalibration = pReferred;
		}

		///<summary>
		/// Gets or sets the referred calibration.
		///</summary>
		public CalibrationStartEventArgs Referred
		{
			// Referred and ReferredCalibration share one field, so setting either one changes what
			// both return.
			get { return _ReferredCalibration; }
			set { _ReferredCalibration = value; }
		}

		/// <summary>
		/// Gets or sets the dispensed ML.
		/// </summary>
		/// <value>The dispensed ML.</value>
		public double DispensedML
		{
			get { return _DispensedML; }
			set { _DispensedML = value; }
		}

		/// <summary>
		/// Gets or sets the dispensed G.
		/// </summary>
		/// <value>The dispensed G.</value>
		public double DispensedG
		{
			get { return _DispensedG; }
			set { _DispensedG = value; }
		}

		/// <summary>
		/// Gets or sets the referred calibration.
		/// </summary>
		/// <value>The referred calibration.</value>
		public CalibrationStartEventArgs ReferredCalibration
		{
			get { return _ReferredCalibration; }
			set { _ReferredCalibration = value; }
		}

		/// <summary>
		/// Verifies if the calibration result is in the tolerance range specified.
		/// </summary>
		/// <returns>True if the calibration is inside the range, false otherwise.</returns>
		public bool IsInTolerance()
		{
			try
			{
				// Only the Volumetric type is checked by volume. Every other calibration type,
				// including Combined and NotSet, is checked by weight.
				if (_ReferredCalibration.CalibrationType == E_DispensingType.Volumetric)
				{
					// Both ends are inclusive. For example, with MinML 9.9 and MaxML 10.1, a
					// dispensed 10.1 is in tolerance.
					return (_DispensedML >= _ReferredCalibration.MinML && _DispensedML <= _ReferredCalibration.MaxML);
				}
				else
				{
					return (_DispensedG > _ReferredCalibration.MinG && _DispensedG <= _ReferredCalibration.MaxG);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	}
}
