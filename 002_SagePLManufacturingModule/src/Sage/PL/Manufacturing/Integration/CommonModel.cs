/*
 * Declares an empty public class whose only member is a public parameterless constructor with an
 * empty body.
 */
namespace Sage.PL.Manufacturing.Integration
{
    public class CommonModel
    {
        public CommonModel()
        { }
    }
}
