namespace Solnolia.Common.DataTypes.Jvs
{
    /// <summary>
    /// Who makes a library change (written into the new components) and the path separator the
    /// caller's view uses.
    /// </summary>
    public class JvsContext
    {
        public string Author { get; set; }

        public string Company { get; set; }

        public string PathSeparator { get; set; }
    }
}
