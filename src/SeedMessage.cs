/*
 * Carries the generator seed, level number and complexity, each sent as a packed unsigned integer.
 */
using UnityEngine.Networking;

public class SeedMessage : MessageBase {
    // message for send seed for proceduraly generated levels
    public int seed;
    public int level;
    public int complexity;

    public override void Serialize(NetworkWriter writer) {
        // Values are cast to uint and back, so the bits round-trip; Deserialize must read the
        // fields in this same order.
        writer.WritePackedUInt32((uint) seed);
        writer.WritePackedUInt32((uint) level);
        writer.WritePackedUInt32((uint) complexity);
    }

    public override void Deserialize(NetworkReader reader) {
        seed = (int) reader.ReadPackedUInt32();
        level = (int) reader.ReadPackedUInt32();
        complexity = (int) reader.ReadPackedUInt32();
    }
}
