/*
 * Fixes both Operation type arguments to double lists and passes the domain list unchanged to the
 * base constructor.
 */
using System;
using System.Collections.Generic;

namespace RALMEDEX.Utilities.Math
{
    public abstract class DoubleListOperation : Operation<IList<double>, IList<double>>
    {
        public DoubleListOperation(IList<double> domain) : base(domain)
        {
        }
    }
}
