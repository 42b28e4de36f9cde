// Stand-in for the Portable.Licensing package, which is not served here: the validation failure
// types this project uses.
namespace Portable.Licensing.Validation
{
    public interface IValidationFailure
    {
        string Message { get; set; }
        string HowToResolve { get; set; }
    }

    public class GeneralValidationFailure : IValidationFailure
    {
        public string Message { get; set; }
        public string HowToResolve { get; set; }
    }
}
