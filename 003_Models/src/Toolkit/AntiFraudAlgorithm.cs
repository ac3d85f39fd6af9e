/*
 * Names an anti-fraud algorithm, and None is the only value defined.
 */
namespace Models.Toolkit
{
    public enum AntiFraudAlgorithm
    {
        None
    }
}
