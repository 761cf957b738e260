using System;
using System.Runtime.InteropServices;

namespace VelvoVex
{
	public delegate void CalibrationStartEventHandler(object sender, CalibrationStartEventArgs e);
	/// <summary>
	/// Stores the information related to a calibration start event.
	/// </summary>
	[Serializable]
	[Guid("1D967BE8-E51A-69C7-944C-E72A3234F938")]  //COM guid
	[ClassInterface(ClassInterfaceType.None)]
	public class CalibrationStartEventArgs : ComCalibrationStartEventArgsInterface
	{
		/// <summary>
		/// IsInTolerance on CalibrationStopEventArgs reads the ML bounds when the type is
		/// Volumetric and the gram bounds for every other type. Both pairs are stored either way.
		/// </summary>
		private double _MinML;
		private double _MaxML;
		private double _MinG;
		private double _MaxG;
		private E_DispensingType _CalibrationType;

		/// <summary>
		/// Initializes a new instance of the <see cref="CalibrationStartEventArgs"/> class.
		/// </summary>
		public CalibrationStartEventArgs()
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="CalibrationStartEventArgs"/> class.
		/// </summary>
		/// <param name="pCalibrationType">Type of the P calibration.</param>
		/// <param name="pMinML">The minimum ML.</param>
		/// <param name="pMaxML">The maximum ML.</param>
		/// <param name="pMinG">The min G.</param>
		/// <param name="pMaxG">The max G.</param>
		public CalibrationStartEventArgs(E_DispensingType pCalibrationType, double pMinML, double pMaxML, double pMinG, double pMaxG)
		{
			// The parameter order is type, ML range, then gram range. Callers passing positional
			// doubles must keep the ML pair before the gram pair.
			_MinML = pMinML;
			_MaxML = pMaxML;
			_MinG = pMinG;
			_MaxG = pMaxG;
			// Left at the enum's default value when the parameterless constructor is used.
			_CalibrationType = pCalibrationType;
		}


		/// <summary>
		/// Gets or sets the minimum ML for tolerance range.
		/// </summary>
		/// <value>The minimum ML.</value>
		public double MinML
		{
			get { return _MinML; }
			set { _MinML = value; }
		}


		/// <summary>
		/// Gets or sets the maximum ML for tolerance range.
		/// </summary>
		/// <value>The maximum ML.</value>
		public double MaxML
		{
			get { return _MaxML; }
			set { _MaxML = value; }
		}


		/// <summary>
		/// Gets or sets the minimum G for tolerance range.
		/// </summary>
		/// <value>The min G.</value>
		public double MinG
		{
			get { return _MinG; }
			set { _MinG = value; }
		}


		/// <summary>
		/// Gets or sets the maximum G for tolerance range.
		/// </summary>
		/// <value>The max G.</value>
		public double MaxG
		{
			get { return _MaxG; }
			set { _MaxG = value; }
		}


		/// <summary>
		/// Gets or sets the type of the calibration.
		/// </summary>
		/// <value>The type of the calibration.</value>
		public E_DispensingType CalibrationType
		{
			get { return _CalibrationType; }
			set { _CalibrationType = value; }
		}
	}
}
