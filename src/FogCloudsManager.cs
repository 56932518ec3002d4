/*
 * Pools and moves fog clouds inside this UI rect. Start creates twice the initial count and shows
 * the first batch at about two thirds of the width. A self-restarting coroutine then shows one
 * more cloud near x 0 every Interval seconds. Inactive clouds are reused, and a new one is made
 * from a random model when none is free. Colours alternate between the two fog colours by a
 * running counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FogCloudsManager : MonoBehaviour
{
	public FogCloud[] CloudsModels;
	public float Interval = 2.5f;
	public float CloudsSpeed = 25f;
	public int InitialCloudsCount = 3;

	public List<FogCloud> Clouds;
	RectTransform Rect;
	float Width, Height;

	public Color FogColor;
	public Color FogColor2;

	public int Counter;

	void Awake()
	{
		Clouds = new List<FogCloud>();
		Rect = this.gameObject.GetComponent<RectTransform>();
	}

	void Start()
	{
		GenerateClouds(InitialCloudsCount * 2);
		ShowClouds(InitialCloudsCount, Rect.rect.width * 2f / 3f);
		StartCoroutine("ShowCloudsByInterval");
	}

	void OnDestroy()
	{
		StopCoroutine("ShowCloudsByInterval");
	}

	IEnumerator ShowCloudsByInterval()
	{
		yield return new WaitForSeconds(Interval);
		ShowClouds(1, 0f);
		// Restarts itself by name after each cloud, so the loop repeats until OnDestroy stops it
		// by the same name.
		StartCoroutine("ShowCloudsByInterval");
	}


	void ShowCloud(FogCloud Cloud, float xOffset)
	{
		Vector3 Pos = new Vector3(xOffset, 
			Random.Range(0f, Height), 0f);

		Cloud.Initialize(Pos);
		Cloud.Show();
		Cloud.SetSpeed(CloudsSpeed);
		if(Counter % 2 == 0)
		{
			Cloud.SetColor(FogColor);
		}
		else
		{
			Cloud.SetColor(FogColor2);
		}

		Counter++;
	}

	void ShowClouds(int count, float xOffset)
	{
		int ShownCount = 0;
		Width = Rect.rect.width;
		Height = Rect.rect.height;

		for( int i = 0; i < Clouds.Count; i++)
		{
			FogCloud c = Clouds[i];
			if(!c.gameObject.activeSelf)
			{
				// Jitters x by up to 35% of the offset. With an offset of 400, x falls between 260
				// and 540; an offset of 0 always gives 0.
				float x = xOffset + xOffset * Random.Range(-0.35f, 0.35f);
				ShowCloud(c, x);
				ShownCount++;
			}
			if(ShownCount >= count)
				break;
		}

		// Any shortfall from the pool is made up with new clouds, which join the pool for later
		// reuse.
		if(count - ShownCount > 0)
		{
			for(int i = 0; i < count- ShownCount; i++)
			{
				FogCloud c = GenerateCloud();
				float x = xOffset + xOffset * Random.Range(-0.35f, 0.35f);
				ShowCloud(c, x);
			}
		}
	}

	void GenerateClouds(int count)
	{
		for (int i = 0; i < count; i++)
			GenerateCloud();
	}

	FogCloud GenerateCloud()
	{
		FogCloud CloudModelToUse = CloudsModels[Random.Range(0, CloudsModels.Length)];
		GameObject go = Instantiate(CloudModelToUse.gameObject);
		go.transform.SetParent(this.gameObject.transform);
		FogCloud c = go.GetComponent<FogCloud>();
		Clouds.Add(c);

		return c;
	}
}
