/*
 * Enum of the two app stores, Google and Apple.
 */
namespace IAP
{
    public enum IAPStore { Google, Apple }
}
