/*
 * Network message carrying one scene name, written and read as a single string in matching order.
 */
using UnityEngine.Networking;

public class AsyncSceneMessage : MessageBase {
    // message for loading async scene

    public string loadingScene;

    public override void Serialize(NetworkWriter writer) {
        writer.Write(loadingScene);
    }

    public override void Deserialize(NetworkReader reader) {
        loadingScene = reader.ReadString();
    }
}
