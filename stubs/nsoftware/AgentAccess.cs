// Stand-in for /n software IPWorks: no IPWorks API here. It lets the device stand-in (stubs/UniteDevice) reuse this
// library's SNMP wire code (Ber, BerReader, Pdu, SnmpMessage, Usm) and UDP plumbing instead of keeping a second codec.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("UniteDevice")]
