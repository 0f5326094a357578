/// <summary>Which parts of a rigidbody get synchronized.</summary>
public enum OnSerializeRigidBody
{
    /// <summary>
    /// Each value selects exactly one option; All (2) covers both velocities rather than being a
    /// bit combination.
    /// </summary>
    OnlyVelocity = 0,
    OnlyAngularVelocity = 1,
    All = 2,
}
