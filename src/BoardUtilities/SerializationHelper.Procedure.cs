using Procedures;

namespace BoardUtilities
{
    public static partial class SerializationHelper
    {
        /// <summary>
        /// A procedure context as text, to hand to the server (frozen or checkpointed).
        /// </summary>
        public static string SerializeProcedureContextToString(ProcedureContext context)
        {
            // Written without a binder but read with ProjectTypes, so the context may hold only
            // types IsProjectType accepts.
            return SerializeToString(context, null);
        }

        public static ProcedureContext DeserializeProcedureContextFromString(string serializedContext)
        {
            return (ProcedureContext)DeserializeFromString(serializedContext, ProjectTypes);
        }
    }
}
