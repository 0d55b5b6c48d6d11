namespace Interactable
{
    // A part of an interactable object, started by InteractableObject.OnLevelStart.
    public interface IObjectComponent
    {
        /// <summary>
        /// The shown components fetch their sibling components and start their coroutines here.
        /// </summary>
        void OnStartObject();
    }
}
