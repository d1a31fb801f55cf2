using System;

namespace RALMEDEX.Utilities.Math
{
	/// <summary>
	/// a self-contained operation
	/// </summary>
	/// <typeparam name="RangeType">the type of the operated-on data object</typeparam>
	/// <typeparam name="DomainType">type of data object to be operated upon</typeparam>
	public abstract class Operation<DomainType,RangeType>
		: Exceptional
	{
		#region Range property

		/// <summary>
		/// an accessor that gets a <typeparamref name="RangeType"/> value via operation's logic
		/// </summary>
		public abstract RangeType Range { get; }

		#endregion

		#region Domain property

		/// <summary>
		/// gets or sets a reference to a <typeparamref name="DomainType"/> to operate upon
		/// </summary>
		/// <remarks>
		/// <para>
		/// the getter needs to catch thrown std::exceptions and instead throw corresponding
		/// exceptions derived from <see cref="Exceptional.Exception"/>
		/// </para>
		/// <para>
		/// the setter needs to catch thrown std::exceptions and instead throw corresponding
		/// exceptions derived from <see cref="Exceptional.Exception"/>
		/// </para>
		/// <para>
		/// the getter needs to throw a <see cref="NullReferenceException"/> if the
		/// <see cref="Domain"/> value has not been set
		/// </para>
		/// <para>
		/// the setter needs to throw an <see cref="ArgumentNullException"/> if the value
		/// to be set is a null reference
		/// </para>
		/// </remarks>
		public DomainType Domain
		{
			get
			{
				try
				{
					// Only the constructor path sets the store, and the setter rejects null, so
					// this fires only for a reference-type domain never assigned.
					if ( domain == null )
						throw new NullReferenceException
						(
								"value has not been set"
						);

					return this.domain;
				}
				catch( System.Exception exception )
				{
					// Even the null case is rethrown wrapped, so callers receive this library's
					// Exception with the cause as inner exception.
					throw new Exception
						(
							"encountered problem getting Domain property",
							exception
						);
				}
			}
			set
			{
				try
				{
					if ( value == null )
						throw new ArgumentNullException
						(
								"attempted to set value to null reference"
						);

					this.domain = value;
				}
				catch( System.Exception exception )
				{
					throw new Exception
						(
							"encountered problem setting Domain property",
							exception
						);
				}
			}
		}
		/// <summary>
		/// datastore for the <see cref="Domain"/> property
		/// </summary>
		private DomainType domain;

		#endregion

		/// <summary>
		/// default constructor
		/// </summary>
		/// <param name="domain">the data object to be operated upon</param>
		public Operation( DomainType domain )
		{
			try
			{
				// Assigning through the property rather than the field applies the setter's null
				// check during construction.
				this.Domain = domain;
			}
			catch( System.Exception exception )
			{
				throw new Exception
					(
						"encountered problem constructing Math.Operation",
						exception
					);
			}
		}
	}
}
