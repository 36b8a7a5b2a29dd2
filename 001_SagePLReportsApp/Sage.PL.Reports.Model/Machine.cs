namespace Sage.PL.Reports.Model
{
    /// <summary>
    /// Machine (MF.ProductionMachine), optionally in a machine centre.
    /// </summary>
    public class Machine
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public int? MachineCenterID { get; set; }

        public MachineCenter MachineCenter { get; set; }
    }

    /// <summary>
    /// Machine centre (MF.ProductionMachineCenter).
    /// </summary>
    public class MachineCenter
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }
}
