/*
 * A named tower with its own probe set; Clone copies the probes, attaches them to the new tower
 * and keeps ID, OldID and Number.
 */
using System;

namespace ModulePair
{
    [Serializable]
    public class Tower
    {
        public Tower(string Name, Probes ProbePool) : base() { this.Name = Name; this.ProbePool = ProbePool; }

        public int Number { get; set; }
        public string Name { get; set; }
        public string ID { get; set; }
        public string OldID { get; set; }
        public Probes ProbePool { get; set; }

        public Tower Clone()
        {
            Probes _clone = this.ProbePool.Clone();

            Tower _clonedTower = new Tower(this.Name, _clone);
            // Setting OwnerTower on the cloned set also stamps each probe with the new tower.
            _clone.OwnerTower = _clonedTower;
            _clonedTower.ID = this.ID;
            _clonedTower.OldID = this.OldID;
            _clonedTower.Number = this.Number;

            return _clonedTower;
        }
    }


}
