using System;

namespace Lorrabex.Tools.XMLToolsAdv
{
    /// <summary>
    /// Thrown when a settings element carries a version that the reader does not know
    /// </summary>
    public class XmlDataVersionException : Exception
    {
        public XmlDataVersionException(string message) : base(message) { }
    }
}
