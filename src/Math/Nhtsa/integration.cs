using System.Collections.Generic;

using RALMEDEX.Utilities.DotNetProgrammingConstructs;
using RALMEDEX.Utilities.Math;

namespace RALMEDEX.Utilities.Math.Nhtsa
{
	/// <summary>
	/// determines the list containing integral at each value of a given list by use of
	/// formula that determines integral for NHTSA for NCAP SPD
	/// </summary>
	public class Integration
		: DoubleListOperation
	{
		#region SampleRate property

		/// <summary>
		/// the channel's sample rate in Hz
		/// </summary>
		public double SampleRate
		{
			get
			{
				return _SampleRate.Value;
			}
			set
			{
				_SampleRate.Value = value;
			}
		}

		/// <summary>
		/// encapsulates the property's datastore
		/// </summary>
		private readonly Property<double> _SampleRate
			= new Property<double>(
				typeof( Integration ).FullName + '.' +
				"SampleRate",
				0.0,
				false
			);

		#endregion

		/// <summary>
		/// constructs
		/// </summary>
		/// <param name="domain">the list to be integrated</param>
		/// <remarks>SampleRate is initialized to zero and is an invalid value for it</remarks>
		public Integration( IList<double> domain )
			: base( domain )
		{
			// Range clones the domain and overwrites the copy, so a list without ICloneable is
			// refused up front.
			if (! (domain is System.ICloneable) )
				throw new System.InvalidCastException
					(
						"the domain type for " +
						typeof( Integration ).FullName +
						" must be ICloneable"
					);
		}

		/// <summary>
		/// constructs
		/// </summary>
		/// <param name="domain">the list to be integrated</param>
		/// <param name="sampleRate">the sample rate in Hz</param>
		public Integration( IList<double> domain, int sampleRate )
			: this( domain )
		{
			try
			{
				this.SampleRate = sampleRate;
			}
			catch( System.Exception exception )
			{
				throw new Exception
					(
						"encountered problem constructing " + this.GetType().FullName,
						exception
					);
			}
		}

		#region Range property

		/// <summary>
		/// see <see cref="Operation{DomainType,RangeType}.Range"/>
		/// </summary>
		public override IList<double> Range
		{
			get
			{
				try
				{
					if( null == this.Domain )
						throw new System.ArgumentNullException
							(
								"attempted to integrate null channel reference"
							);

					// Zero is the initial value, so this catches a rate that was never set.
					if( 0.0 >= this.SampleRate )
						throw new System.ArgumentOutOfRangeException
							(
								"SampleRate must be greater than zero"
							);

					if ( ! ( this.Domain is System.ICloneable ) )
						throw new System.InvalidCastException
							(
								"the domain type for " +
								typeof( Integration ).FullName +
								" must be ICloneable"
							);

					int
						iMax = this.Domain.Count - 1
					;

					// This value is 1 / (2 * rate), half the sample interval, the trapezoid
					// weight; at 1000 Hz it is 0.0005 s.
					double
						AUX_Half_Sampling_Interval = 1.0 / ( this.SampleRate * 2.0 )
					;

					IList<double>
						rangeList = ( this.Domain as System.ICloneable ).Clone() as IList<double>
					;

					// The integral up to the first sample is zero.
					rangeList[ 0 ] = 0.0;

					// start at 2nd element (index 1) and finish at next to 2nd last element
					for( int index = 1; index < iMax; index++ )
					{
						// Each step adds the trapezoid (y[i - 1] + y[i]) * h / 2 to the running sum
						// read from the clone, so this loop must run in increasing index order. At
						// 1000 Hz, y = 2, 2, 2 gives 0, 0.002, 0.004.
						rangeList[ index ] =
							rangeList[ index - 1 ] +
							( ( this.Domain[ index - 1 ] + this.Domain[ index ] ) * AUX_Half_Sampling_Interval )
							// f(X + h) =(approx.) f(X) + (  f'(X) * h )
						;
					}
					// last element
					rangeList[ iMax ] =
						rangeList[ iMax - 1 ] +
						( ( this.Domain[ iMax - 1 ] + this.Domain[ iMax ] ) * AUX_Half_Sampling_Interval )
					;

					return rangeList;
				}
				catch( System.Exception exception )
				{
					throw new Exception
						(
							"encountered problem doing " +
							this.GetType().FullName +
							" operation",
							exception
						);
				}
			}
		}

		#endregion
	}
}
