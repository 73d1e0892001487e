/// <summary>
/// Implemented by what closes or steps back when the VR back button is pressed.
/// </summary>
public interface IVRBackButtonInteraction
{
}
