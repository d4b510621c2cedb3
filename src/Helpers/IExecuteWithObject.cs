namespace WPFLauncher.Helpers
{
    /// <summary>Defines a handler that can be executed with an object passed as its parameter.
    /// This is mainly useful when trying to execute some suspended actions by passing the parameter from the calling member.</summary>
    public interface IExecuteWithObject
    {
        /// <summary>Gets an object that acts as the target for the handler.</summary>
        object Target { get; }

        /// <summary>Marks the current instance to be removed from the holder.</summary>
        void MarkForDeletion();

        /// <summary>
        /// Invokes the stored handler with the parameter, typed at call time as object.
        /// </summary>
        void ExecuteWithObject(object parameter);
    }
}
