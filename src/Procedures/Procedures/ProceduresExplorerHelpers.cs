/*
 * Pairs an ID with which procedure window to open.
 */
using System;
using Procedures.ProceduresWindows;

namespace Procedures
{
    public class OpenProcedureWindowParameter
    {
        public Guid ID;
        public ProcedureWindowEnum ProcedureWindowEnum;
    }
}
