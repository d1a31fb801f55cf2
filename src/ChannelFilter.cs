using System.Linq;
using System.ComponentModel;

namespace RALMEDEX.Utilities
{
     /// <summary>
     /// These are the filters predefined by the SAE. They should be a subset
     /// of the channel filter list. (Note: SAE actually covers a small range,
     /// i.e. 3 Hz &lt; Q &lt; 30 Hz. The value for Q listed here is the SI CFC.
     /// )
     /// </summary>
     public enum ChannelFilter
     {
          /// <summary>
          /// Null filter.
          /// </summary>
          [Description("Unfiltered")]
          [CfcValue(0d)]
          [IsoDescription("0")]
          [Enumerability(true)]
          Unfiltered = 0,
 
          /// <summary>
          /// CFC 10 = 17 SI
          /// </summary>
          [Description("CFC 10")]
          [CfcValue(10d)]
          [IsoDescription("Q")]
          [Enumerability(true)]
          Class10 = 17,

          /// <summary>
          /// CFC 60 = 100 SI
          /// </summary>
          [Description("CFC 60")]
          [CfcValue(60d)]
          [IsoDescription("D")]
          [Enumerability(true)]
          Class60 = 100,

          /// <summary>
          /// CFC 180 = 300 SI
          /// </summary>
          [Description("CFC 180")]
          [CfcValue(180d)]
          [IsoDescription("C")]
          [Enumerability(true)]
          Class180 = 300,

          /// <summary>
          /// CFC 600 = 1000 SI
          /// </summary>
          [Description("CFC 600")]
          [CfcValue(600d)]
          [IsoDescription("B")]
          [Enumerability(true)]
          Class600 = 1000,

          /// <summary>
          /// CFC 1000 = 1650 SI
          /// </summary>
          [Description("CFC 1000")]
          [CfcValue(1000d)]
          [IsoDescription("A")]
          [Enumerability(true)]
          Class1000 = 1650,

          /// <summary>
          /// For use when the backing enumeration doesn't match the description exactly.
          /// Use of this enumeration is discouraged for two reasons. First, if you need a
          /// filter this weird, then there is a problem that precludes determining it
          /// in a straight-lined fashion. Second, there is the potential for a catastrophe if your
          /// byte calculations do not exatly match the way the value has been recorded
          /// previously in the database - I've made sure to force this in as few places
          /// as possible as a result, should you have a problem, it should be all centered
          /// in one place.
          /// </summary>
          [Description("Custom")]
          [CfcValue(-1d)]
          [IsoDescription("?")]
          [Enumerability(false)]
          AdHoc = -1
     }
}
