using UnityEngine;

namespace UnityModules.Core
{
    /// <summary>
    /// Opens for good the first time its container reports completion; an uncompleted report does
    /// nothing.
    /// </summary>
    public class ContainerCompletionGate : Gate
    {
        public ContainerCompletionGate(string _Name, Container container)
            : base(_Name)
        {
            Container = container;
            SubscribeToEvents();
        }

        public Container Container { get; private set; }

        public override void SubscribeToEvents()
        {
            // A gate that is already open does not subscribe, which keeps a stored open state from
            // opening it again. A second call does not subscribe twice.
            Container.OnContainerCompleted -= OnContainerCompleted;
            if (!IsOpen()) Container.OnContainerCompleted += OnContainerCompleted;
        }
        public override void UnsubscribeFromEvents()
        {
            Container.OnContainerCompleted -= OnContainerCompleted;
        }

        private void OnContainerCompleted(Container container, bool isCompleted)
        {
            if (isCompleted)
            {
                ForceOpen();
            }
        }
    }
}
