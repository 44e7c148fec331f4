/*
 * Declares an internal, sealed attribute with no data; applying it only marks a target.
 */
namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
        public EmbeddedAttribute() { }
    }
}
