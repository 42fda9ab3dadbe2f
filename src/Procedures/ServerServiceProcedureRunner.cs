/*
 * Runs client procedures whose server-side actions go to an IProcedureServerService. Failure
 * reports, frozen runs and checkpoint updates send procedure context data, with the last two
 * serializing the context to a string; checkpoint deletion sends only the context's Guid.
 */
using System;
using System.Collections.Generic;
using BoardSharedStructures;
using BoardUtilities;

namespace Procedures
{
	public class ServerServiceProcedureRunner : ClientProcedureRunner
	{
		private readonly IProcedureServerService _serverService;

		public ServerServiceProcedureRunner(
			IProcedureServerService serverService,
			Procedure procedure,
			ClientFilters currentFilters,
			Guid atoContainer,
			IEnumerable<TunerElement> tuners) : base(procedure, currentFilters, atoContainer, tuners)
		{
			_serverService = serverService;
		}

		protected override void ReportFailedProcedure(string lastAction, BoardClientException cex)
		{
			// The failure time is sent as local time formatted by DateTime.ToString using the
			// current culture.
			_serverService.ReportFailedProcedure(Context.ContextGuid, Context.Procedure.Description,
				DateTime.Now.ToString(), lastAction, cex.Message);
		}

		protected override void RunFrozenProcedureOnServer()
		{
			_serverService.RunFrozenProcedure(SerializationHelper.SerializeProcedureContextToString(Context));
		}

		protected override void UpdateCheckpointProcedure()
		{
			_serverService.UpdateCheckpointProcedure(SerializationHelper.SerializeProcedureContextToString(Context));
		}

		protected override void DeleteCheckpointProcedure()
		{
			_serverService.DeleteCheckpointProcedure(Context.ContextGuid);
		}
	}
}
