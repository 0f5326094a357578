#pragma warning disable 1591

/// <summary>
/// This interface is used as definition of code-behind methods for PhotonView-observed components.
/// Preferably, implement this method in your components.
/// </summary>
public interface IPunObservable
{
    /// <summary>While writing (true), the local player should synchronize it's observed state.</summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
