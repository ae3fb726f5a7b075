/*
 * Gives each character a random texture set from possibleTextures and applies it to its six body
 * renderers. The owner of the networked root sends the chosen index as a buffered RPC, so every
 * client, later joiners included, shows the same set. Offline, the index is applied locally.
 * Ragdoll instances pick nothing here.
 */
using UnityEngine;

public class randomTexture : MonoBehaviour
{
    public SkinnedMeshRenderer headMesh;
    public SkinnedMeshRenderer bodyMesh;
    public SkinnedMeshRenderer hand01Mesh;
    public SkinnedMeshRenderer hand02Mesh;
    public SkinnedMeshRenderer leg01Mesh;
    public SkinnedMeshRenderer leg02Mesh;

    public TextureGroup[] possibleTextures;

    public int activeTexture = 0;

    public bool isRagdoll;

    void Start()
    {
        if(isRagdoll == false && transform.root.gameObject.GetPhotonView().isMine)
        {
            // Random.Range with int bounds excludes the maximum, so with 3 groups the index is 0,
            // 1 or 2.
            transform.root.gameObject.GetPhotonView().RPC("applyNewTexture", PhotonTargets.AllBuffered, Random.Range(0, possibleTextures.Length));
        }
        else if(PhotonNetwork.room == null && isRagdoll == false)
        {
            applyNewTexture(Random.Range(0, possibleTextures.Length));
        }
    }

    /// <summary>
    /// Both hands share one texture and both legs another. Writing through .material gives each
    /// renderer its own material instance, so other characters using the shared material keep their
    /// textures.
    /// </summary>
    [PunRPC]
    public void applyNewTexture(int tex)
    {
        activeTexture = tex;
        TextureGroup texture = possibleTextures[tex];
        headMesh.material.SetTexture("_MainTex", texture.head);
        bodyMesh.material.SetTexture("_MainTex", texture.body);
        hand01Mesh.material.SetTexture("_MainTex", texture.hands);
        hand02Mesh.material.SetTexture("_MainTex", texture.hands);
        leg01Mesh.material.SetTexture("_MainTex", texture.legs);
        leg02Mesh.material.SetTexture("_MainTex", texture.legs);
    }
}
/// <summary>
/// One set of textures for head, body, hands and legs.
/// </summary>
[System.Serializable]
public class TextureGroup
{
    public Texture head;
    public Texture body;
    public Texture hands;
    public Texture legs;
}
