/*
 * Spawns a short-fused enemy grenade as a self-contained physics object with its own rigidbody,
 * bouncy collider and generated sprite, then explodes it through the block world when the timer
 * runs out. Launch builds the object and sets its fields. Update counts the fuse down.
 * ClearWorldObjects removes grenades belonging to a terrain without letting them explode. The
 * pixel sprite is built once, cached in static fields, and destroyed on subsystem registration so
 * it does not outlive a play session.
 */
using UnityEngine;
namespace Syvotix {
public sealed class AlphaEnemyGrenade:MonoBehaviour {
    private Syvotix.World.BlockWorld world; private PrototypeActor owner; private float remaining; private bool cleared;
    private static Sprite native; private static Texture2D texture;
    public float RemainingSeconds { get { return remaining; } }
    public static AlphaEnemyGrenade Launch(Syvotix.World.BlockWorld world, PrototypeActor owner, Vector2 direction) {
        // The grenade appears 0.62 units out along the aim direction from the owner's body, as
        // computed by FreeAim.Muzzle.
        GameObject runtime=new GameObject("Finite enemy grenade"); runtime.transform.SetParent(world.transform,false); runtime.transform.position=FreeAim.Muzzle(owner.Body.position,direction,0.62f);
        // The throw adds a fixed upward lift to the aimed velocity: aiming at (1,0) launches at
        // (10,4).
        Rigidbody2D body=runtime.AddComponent<Rigidbody2D>(); body.gravityScale=0.8f; body.collisionDetectionMode=CollisionDetectionMode2D.Continuous; body.linearVelocity=direction*10+Vector2.up*4;
        CircleCollider2D collider=runtime.AddComponent<CircleCollider2D>(); collider.radius=0.15f; PhysicsMaterial2D material=new PhysicsMaterial2D("Native grenade bounce"); material.bounciness=0.35f; material.friction=0.25f; collider.sharedMaterial=material;
        // Collisions with every collider under the owner are ignored, so the grenade does not
        // strike its own thrower at spawn.
        foreach(Collider2D mine in owner.GetComponentsInChildren<Collider2D>()) Physics2D.IgnoreCollision(collider,mine,true);
        SpriteRenderer renderer=runtime.AddComponent<SpriteRenderer>(); renderer.sprite=NativeSprite(); renderer.sortingOrder=8;
        AlphaEnemyGrenade grenade=runtime.AddComponent<AlphaEnemyGrenade>(); grenade.world=world; grenade.owner=owner; grenade.remaining=1.2f; return grenade;
    }
    /// <summary>
    /// The cleared flag ensures Explode runs at most once, because Destroy only takes effect at the
    /// end of the frame.
    /// </summary>
    private void Update() { if(cleared)return; remaining-=Time.deltaTime; if(remaining<=0){cleared=true;if(world)world.Explode(transform.position,1.7f,2.4f,45,8,owner,-1,null);Destroy(gameObject);} }
    /// <summary>
    /// Setting cleared and deactivating the object stops Update before the deferred Destroy, so
    /// cleared grenades never explode.
    /// </summary>
    public static void ClearWorldObjects(Syvotix.World.BlockWorld terrain){foreach(AlphaEnemyGrenade grenade in FindObjectsByType<AlphaEnemyGrenade>(FindObjectsSortMode.None))if(grenade.world==terrain){grenade.cleared=true;grenade.gameObject.SetActive(false);Destroy(grenade.gameObject);}}
    /// <summary>
    /// Each grenade creates its own physics material in Launch, so it is released here together
    /// with the object.
    /// </summary>
    private void OnDestroy(){Collider2D collider=GetComponent<Collider2D>();if(collider&&collider.sharedMaterial)Destroy(collider.sharedMaterial);}
    private static Sprite NativeSprite(){
        if(native)return native; string[] rows={"....f....","...ff....","...00....","..0hh0...",".0hggg0..",".0gggg0..",".0gggg0..","..0gg0...","...00...."};
        // The first string is the top row of the image while texture row 0 is the bottom, hence
        // the (8-y) flip.
        Color32[] pixels=new Color32[81]; for(int y=0;y<9;y++)for(int x=0;x<9;x++)pixels[(8-y)*9+x]=rows[y][x]=='0'?new Color32(30,34,38,255):rows[y][x]=='g'?new Color32(96,113,68,255):rows[y][x]=='h'?new Color32(160,171,103,255):rows[y][x]=='f'?new Color32(228,167,77,255):new Color32(0,0,0,0);
        texture=new Texture2D(9,9,TextureFormat.RGBA32,false){filterMode=FilterMode.Point,wrapMode=TextureWrapMode.Clamp}; texture.SetPixels32(pixels); texture.Apply(false,true); native=Sprite.Create(texture,new Rect(0,0,9,9),Vector2.one*0.5f,16); return native;
    }
    /// <summary>
    /// Static fields survive between play sessions when domain reload is disabled, so the cached
    /// sprite and texture are destroyed and cleared here.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] private static void ResetSprite(){if(native)Destroy(native);if(texture)Destroy(texture);native=null;texture=null;}
}
}
