namespace Solnolia.JVERProjectConverterDotNet.Utils
{
    /// <summary>
    /// keyTextImage shares value 0, which makes it the enum's default.
    /// </summary>
    enum JVResourceKeyPropertyID
    {
            keyTextImage    = 0,
            targetBackground = 0x10034,
            targetText      = 0x113a1,
            targetImage     = 0x113d2,
            targetInpuDlgLabel = 0x113db
            // here we can add more target IDs according to additional properties

    };
}
