using UnityEngine;
using System;

[RequireComponent(typeof(SpriteBatch), typeof(Atlas))]
public class LoadingUI : MonoBehaviour
{
    [HideInInspector]
    public bool transitionOut = false;
    public Texture2D[] images;

    SpriteBatch batch;

    static int cIndex = 0;
    static int cPrev = 0;

    void Start()
    {

		if(images.Length == 0)
		{
			#if UNITY_EDITOR
				Debug.LogWarning("No loading background images selected");
			#endif
			return;
		}
	
		int t;
		do{
			t = UnityEngine.Random.Range(0,images.Length);
		}while(t == cPrev && images.Length > 1);	

        var atlas = this.GetComponent<Atlas>();
		var sprite = atlas.sprite("#idle");

        sprite.texture = images[t];
		
        GetComponent<SpriteBatch>().Reset();		
        GetComponent<SpriteBatch>().Add(sprite);
        GetComponent<SpriteBatch>().Build();
		
		cPrev = t;
		cIndex = (cIndex + 1) % images.Length;
		
    }

    void Update()
    {
        if (transitionOut) {
			
            if (gameObject.GetComponent<DebugUI>().ShowBuildInfo)
            {
                gameObject.GetComponent<DebugUI>().ShowBuildInfo = false;
            }
			
			if(GetComponent<SpriteRenderer>().color.a > 0.01f)
            	GetComponent<SpriteRenderer>().color = Color.Lerp(GetComponent<SpriteRenderer>().color,Color.clear,Time.unscaledDeltaTime*9f);
			else
				gameObject.SetActiveRecursively(false);
        }
    }
}
