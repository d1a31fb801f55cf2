using System.Collections.Generic;

using RALMEDEX.Utilities.DotNetProgrammingConstructs;
using RALMEDEX.Utilities.Math;

namespace RALMEDEX.Utilities.Math.Nhtsa
{
	/// <summary>
	/// determines a list containing the derivative at each
	/// value of a given list by use of a formula that determines
	/// the first derivative derived in the NHTSA for NCAP SPD
	/// </summary>
	public class Differentiation
		: DoubleListOperation
	{
		#region SampleRate property

		/// <summary>
		/// the sample rate in Hz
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
		/// encapsulates the property
		/// </summary>
		private readonly Property<double> _SampleRate
			= new Property<double>(
				typeof( Differentiation ).FullName + '.' +
				"SampleRate",
				0.0,
				false
			);

		#endregion

		/// <summary>
		/// constructs
		/// </summary>
		/// <param name="domain">the list to be differentiated</param>
		/// <remarks>SampleRate is initialized to zero and is an invalid value for it</remarks>
		public Differentiation( IList<double> domain )
			: base( domain )
		{
			// A list that cannot be cloned is rejected here, at construction, because Range copies
			// the domain by cloning before writing derivatives into the copy.
			if (! (domain is System.ICloneable) )
				throw new System.InvalidCastException
					(
						"the domain type for " +
						typeof( Differentiation ).FullName +
						" must be ICloneable"
					);
		}

		/// <summary>
		/// constructs
		/// </summary>
		/// <param name="domain">the list to be differentiated</param>
		/// <param name="sampleRate">the sample rate in Hz</param>
		public Differentiation( IList<double> domain, int sampleRate  )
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
								"attempted to differentiate null channel reference"
							);

					// The property starts at zero, so a rate set neither by the two-argument
					// constructor nor by the setter fails here rather than yielding all-zero
					// derivatives.
					if( 0.0 >= this.SampleRate )
						throw new System.ArgumentOutOfRangeException
							(
								"SampleRate must be greater than zero"
							);

					if ( ! ( this.Domain is System.ICloneable ) )
						throw new System.InvalidCastException
							(
								"the domain type for " +
								typeof( Differentiation ).FullName +
								" must be ICloneable"
							);

					int
						iMax = this.Domain.Count - 1
					;

					// Central difference (y[i+1] - y[i-1]) / (2 / rate) is written as a product
					// with rate / 2; at 1000 Hz, y = 0, 1, 4 gives a middle value of (4 - 0) * 500
					// = 2000.
					double
						AUX_Half_Sampling_Frequency = this.SampleRate / 2.0
					;

					// Each output is read from Domain and written to the clone, so no computed
					// derivative feeds a later one and the input list is left unchanged.
					IList<double>
						rangeList = ( this.Domain as System.ICloneable ).Clone() as IList<double>
					;

					// start at 2nd element (index 1) and finish at next to 2nd last element
					for( int index = 1; index < iMax; index++ )
					{
						rangeList[ index ] =
							( this.Domain[ index + 1 ] - this.Domain[ index - 1 ] ) *
							AUX_Half_Sampling_Frequency
						;
					}

					// The ends lack a neighbour on one side, so a one-sided four-point formula is
					// used; its weights sum to zero, so a constant series gives zero. Indexes up
					// to 3 are read, so a series of fewer than four samples fails here and is
					// reported as the wrapped exception.
					rangeList[ 0 ] =
						( -7 * this.Domain[ 0 ] + 6 * this.Domain[ 1 ] + 3 * this.Domain[ 2 ] - 2 * this.Domain[ 3 ] ) *
						AUX_Half_Sampling_Frequency / 3.0
					;

					// Mirror of the first-element formula with the signs reversed, using the last
					// four samples.
					rangeList[ iMax ] =
						( 7 * this.Domain[ iMax ] - 6 * this.Domain[ iMax - 1 ] - 3 * this.Domain[ iMax - 2 ] + 2 * this.Domain[ iMax - 3 ] ) *
						AUX_Half_Sampling_Frequency / 3.0
					;

					return rangeList;
				}
				catch ( System.Exception exception )
				{
					// Every failure, including index errors from short series, is rethrown wrapped
					// with this type's name and the original as inner exception.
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
