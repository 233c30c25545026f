/// <summary>
/// Lists four sign-in results; Success is first, so it is the enum's default value.
/// </summary>
public enum SignInStatus
{
    Success,
    LockedOut,
    RequiresVerification,
    Failure
}
