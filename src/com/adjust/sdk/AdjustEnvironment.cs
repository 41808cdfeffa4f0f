/*
 * Lists Adjust SDK environments, Sandbox for testing and Production for live tracking.
 */
namespace com.adjust.sdk
{
public enum AdjustEnvironment
{
    Sandbox,
    Production
}
}
