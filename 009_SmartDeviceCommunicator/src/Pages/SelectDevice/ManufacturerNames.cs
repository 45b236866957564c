/*
 * Maps single-byte manufacturer codes to display names and back, using the position of each entry
 * in one fixed string table. GetName turns a code into a name by indexing the table. GetIndex
 * searches the table for an exact name and turns the position back into a byte. The two methods
 * share only that array, so moving, inserting or removing an entry changes the name of every later
 * code.
 */
using System;

namespace SmartDeviceCommunicator.Pages.SelectDevice
{
    public static class ManufacturerNames
    {
        /// <summary>
        /// Codes past the end of the table come back as their decimal text, so a caller always gets
        /// a printable string. Blank slots inside the table return an empty string, not the number.
        /// </summary>
        public static string GetName(Byte index)
        {
            if (index >= Items.Length)
                return index.ToString();
            return Items[index];
        }

        /// <summary>
        /// FindIndex returns the first match, so a repeated name such as "ABB" always maps to its
        /// earliest position. The match is an exact, case-sensitive string comparison. A name that
        /// is absent, or null, gives -1, and in an unchecked context the byte cast turns that into
        /// 255.
        /// </summary>
        public static byte GetIndex(string name)
        {
            return (byte)Array.FindIndex(Items, str => str.Equals(name));
        }

        /// <summary>
        /// The array position is the code, so order is significant. Repeated names, blank entries
        /// and trailing reserved labels all take up slots so that later names stay at their
        /// intended codes.
        /// </summary>
        static string[] Items = new[]{ "Standard", "Acromag", "Allen Bradley", "Ametek",
            "Analog Devices", "ABB", "Beckman", "Bell Microsensor", "Bourns", "Bristol Babcock", "Brooks Instrument",
            "Chessell", "Combustion Engineering", "Daniel Industries", "Delta Controls", "Dieterich Standard",
            "Dohrmann", "Endress & Hauser", "ABB", "Fisher Controls", "Foxboro", "Fuji", "ABB", "Honeywell", "ITT Barton",
            "Thermo Measure Tech", "ABB", "Leeds & Northrup", "Leslie", "M-System Co.", "Measurex", "Micro Motion",
            "Moore Industries", "PRIME Measurement Products", "Ohkura Electric", "Paine", "Rochester Instrument Systems",
            "Ronan", "Rosemount", "Peek Measurement", "Actaris Neptune", "Sensall", "Siemens", "Weed", "Toshiba",
            "Transmation", "Rosemount Analytic", "Metso Automation", "Flowserve", "Varec", "Viatran", "Delta/Weed",
            "Westinghouse", "Xomox", "Yamatake", "Yokogawa", "Nuovo Pignone", "Promac", "Exac Corporation",
            "Mobrey Measurement", "Arcom Control Systems", "Princo", "Smar", "FOXBORO ECKARDT", "Measurement Technology",
            "Applied System Technologies", "Samson", "Sparling Instruments", "Fireye", "Krohne", "Betz", "Druck", "SOR",
            "Elcon Instruments", "EMCO", "Termiflex Corporation", "VAF Instruments", "Westlock Controls", "Drexelbrook",
            "Saab Tank Control", "K-TEK", "Flowdata", "Draeger", "Raytek", "Siemens Milltronics PI", "BTG", "Magnetrol",
            "Metso Automation", "Siemens Milltronics PI", "HELIOS", "Anderson Instrument Company", "INOR", "ROBERTSHAW",
            "PEPPERL+FUCHS", "ACCUTECH", "Flow Measurement, Inc.", "Bourdon Haenni", "Knick", "VEGA", "MTS Systems Corp.",
            "Oval", "Masoneilan-Dresser", "BESTA",
            "Ohmart", "Harold Beck and Sons, Inc.", "Rittmeyer Instrumentation", "Rossel Messtechnik", "WIKA",
            "Bopp&Reuther Heinrichs", "PR Electronics", "Jordan Controls, Inc.", "Valcom s.r.l.", "US ELECTRIC MOTORS",
            "Apparatebau Hundsbach", "Dynisco", "Spriano", "Direct Measurement", "Klay Instruments", "", "MMG Automatiky DTR",
            "Buerkert Fluid Control Systems", "AALIANT Process Mgt", "PONDUS INSTRUMENTS", "ZAP S.A. Ostrow Wielkopolski",
            "GLI", "Fisher-Rosemount Performance Technologies", "Paper Machine Components", "LABOM", "Danfoss", "Turbo",
            "TOKYO KEISO", "SMC", "Status Instruments", "Huakong", "Duon System", "Vortek Instruments, LLC", "AG Crosby",
            "Action Instruments", "Keystone Controls", "Thermo Electric Co.", "ISE-Magtech", "Rueger", "Mettler Toledo",
            "Det-Tronics", "TN Technologies", "DeZURIK", "Phase Dynamics", "WELLTECH SHANGHAI", "ENRAF", "4tech ASA",
            "Brandt Instrument", "Nivelco",
            "Camille Bauer", "Metran", "Milton Roy Co.", "PMV", "Turck", "Panametrics", "Stahl", "Analytical Technology Inc.",
            "FINT", "BERTHOLD", "InterCorr", "China BRICONTE Co. Ltd.", "Electron Machine", "Sierra Instruments", "Fluid Components",
            "Solid AT", "Meriam Instrument", "Invensys", "S-Products", "Tyco Valves & Controls", "Micro Matic Instrument A/S",
            "J-Tec Associates", "TRACERCO", "AGAR", "Phoenix_Contact", "Andean Instruments", "Amer. Level Instr.", "Hawk", "YTC",
            "Pyromation Inc.", "Satron Instruments", "BIFFI", "SAIC", "BD Sensors", "Andean Instruments", "Kemotron", "Brasatra",
            "Badger Meter", "HIMA", "GP:50", "Kongsberg Maritime", "ASA S.p.A.", "Hengesbach", "Lanlian Instruments",
            "Spectrum_Controls", "Kajaani Process Measurements", "FAFNIR", "SICK MAIHAK", "JSP Nova Paka", "MESACON",
            "Spirax Sarco Italy", "L&J TECHNOLOGIES", "Tecfluid S.A.", "Sailsors Instruments", "Roost", "KOSO", "MJK", "GE Energy",
            "BW Technologies", "HEINRICHS", "SIC", "HACH LANGE",

            "", "", "", "", "", "", "", "", "", "", "","","", "","", "",

            "", "", "", "", "", "", "", "", "", "", "","","", "","", "",

            "", "", "",

            "HART Communication Foundation", "Not used", "None", "Unknown", "Special" };
    }
}
