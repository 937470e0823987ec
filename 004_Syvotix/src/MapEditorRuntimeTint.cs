/*
 * Tints every child sprite by multiplying its color with one shared tint, while still following
 * color changes made by other code. Initialize records each sprite's untinted base, and LateUpdate
 * rewrites base times tint each frame, remembering what it wrote; a color that differs from that
 * write came from elsewhere and becomes the new base.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix
{
    [DefaultExecutionOrder(2200)]
    public sealed class MapEditorRuntimeTint : MonoBehaviour
    {
        private readonly Dictionary<SpriteRenderer, Color> bases=new Dictionary<SpriteRenderer, Color>();
        private readonly Dictionary<SpriteRenderer, Color> applied=new Dictionary<SpriteRenderer, Color>();
        private readonly Dictionary<SpriteRenderer, Color> updates=new Dictionary<SpriteRenderer, Color>();
        private Color tint;
        public Color Tint=>tint;
        public void Initialize(Color value)
        {
            tint=value;
            SpriteRenderer[] renderers=GetComponentsInChildren<SpriteRenderer>();
            for(int i=0;i<renderers.Length;i++)
            {
                Color prior;
                // A sprite still showing this component's last write keeps its stored base.
                if(applied.TryGetValue(renderers[i], out prior)&&renderers[i].color==prior)continue;
                bases[renderers[i]]=renderers[i].color;
                applied.Remove(renderers[i]);
            }
            LateUpdate();
        }
        private void LateUpdate()
        {
            foreach(KeyValuePair<SpriteRenderer, Color> current in bases)
            {
                SpriteRenderer renderer=current.Key;
                if(!renderer)continue;
                Color assigned=renderer.color;
                Color prior;
                // With a white base and a tint of grey 0.5, the sprite shows 0.5; next frame that
                // match reuses white as the base, so the sprite stays at 0.5 instead of darkening
                // to 0.25.
                if(applied.TryGetValue(renderer, out prior)&&assigned==prior)assigned=current.Value;
                else if(assigned!=current.Value)updates[renderer]=assigned;
                Color result=assigned*tint;
                renderer.color=result;
                applied[renderer]=result;
            }
            // Bases are updated only after the loop, so the dictionary is not changed while it is
            // being enumerated.
            foreach(KeyValuePair<SpriteRenderer, Color> update in updates)bases[update.Key]=update.Value;
            updates.Clear();
        }
    }
}
