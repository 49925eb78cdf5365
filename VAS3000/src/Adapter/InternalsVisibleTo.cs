using System.Runtime.CompilerServices;

// The tests reach the internal device layer (CVASData, CAVS100Data, CMDSender).
[assembly: InternalsVisibleTo("VAS3000.Tests")]
