///////////////////////////////////////////////////////////////////////////////////////////////////
// Common/Contracts/Enum/EnumDescription.cs
//
// summary:	Implements the enum description class
///////////////////////////////////////////////////////////////////////////////////////////////////
namespace Solnolia.Common.Contracts.Enum
{
	/// <summary>	An enum description. </summary>
	[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Enum | System.AttributeTargets.Field)]
	public class EnumDescription : System.Attribute
    {
		/// <summary>	The text. </summary>
		private string m_strText;

		/// <summary>	Initializes a new instance of the <see cref="EnumDescription"/> class. </summary>
		///
		/// <param name="text">	The text.</param>
		public EnumDescription(string text)
        {
            // The text is stored as given, and null is allowed. A null text never matches a lookup
            // by description text.
            m_strText = text;
        }

		/// <summary>	Gets the text. </summary>
		///
		/// <value>	The text.</value>
		public string Text
        {
            get
            {
                return m_strText;
            }
        }
    }
}
