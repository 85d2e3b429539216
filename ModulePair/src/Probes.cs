/*
 * Holds a list of probes, serialized as repeated Probe elements under a Probes root, and links
 * them to the tower that uses them. Setting OwnerTower on the list stamps every probe in it. Clone
 * produces fresh probes marked unused with no owner, which is how each tower gets its own set.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ModulePair
{
    [Serializable]
    [XmlRoot("Probes")]
    public class Probes
    {
        [XmlIgnore]
        private Tower ownerTower;

        [XmlIgnore]
        public Tower OwnerTower 
        { 
            get
            {
                return ownerTower;
            }

            set
            {
                ownerTower = value;
                // Only probes present now are stamped; ones added afterwards keep their own owner.
                foreach(Probe _probe in this.ProbesList)
                    _probe.OwnerTower = value;
            }
        }

        [XmlElement("Probe")]
        public List<Probe> ProbesList = new List<Probe>();

        public Probes(Probe Probe) : base()
        {
            ProbesList.Add(Probe);
        }

        public Probes() : base() { }

        /// <summary>
        /// Copies Name, Number, Unit, MinAcceptedValue and MaxAcceptedValue. RangeMin and RangeMax
        /// are left at 0, Used is reset to false and no owner tower is set.
        /// </summary>
        public Probes Clone()
        {
            Probes _clone = new Probes();

            foreach (Probe _probe in this.ProbesList)
            {
                Probe _clonedProb = new Probe();
                _clonedProb.Name = _probe.Name;
                _clonedProb.Number = _probe.Number;
                _clonedProb.Unit = _probe.Unit;
                _clonedProb.MinAcceptedValue = _probe.MinAcceptedValue;
                _clonedProb.MaxAcceptedValue = _probe.MaxAcceptedValue;
                _clonedProb.Used = false;

                _clone.ProbesList.Add(_clonedProb);
            }
            return _clone;
        }

        [Serializable]
        public class Probe
        {
            [XmlIgnore]
            public Tower OwnerTower;
            [XmlElement("Number")]
            public string Number { get; set; }
            [XmlElement("Name")]
            public string Name { get; set; }
            [XmlElement("Unit")]
            public string Unit { get; set; }
            [XmlElement("Min")]
            public float MinAcceptedValue { get; set; }
            [XmlElement("Max")]
            public float MaxAcceptedValue { get; set; }
            [XmlElement("RangeMin")]
            public float RangeMin { get; set; }
            [XmlElement("RangeMax")]
            public float RangeMax { get; set; }
            /// <summary>
            /// Not XmlIgnore'd, so it is written to and read from XML with the other fields.
            /// </summary>
            public bool Used = false;


            public Probe(string Name, string Unit) : base()
            {
                this.Name = Name;
                this.Unit = Unit;
            }

            public Probe() : base() { }

            /// <summary>
            /// Copies the same fields as Probes.Clone; RangeMin, RangeMax, Used and OwnerTower are
            /// not copied.
            /// </summary>
            public Probe Clone()
            {
                Probe _freshProbe = new Probe();
                _freshProbe.MaxAcceptedValue = this.MaxAcceptedValue;
                _freshProbe.MinAcceptedValue = this.MinAcceptedValue;
                _freshProbe.Name = this.Name;
                _freshProbe.Unit = this.Unit;
                _freshProbe.Number = this.Number;

                return _freshProbe;
            }
        }
    }
}
