/*
 * Declares the ExperimentalFlags enum, which has no members.
 */
namespace SelraRa.Services.ExperimentalFlags
{
    public enum ExperimentalFlags
    {
    }
}
