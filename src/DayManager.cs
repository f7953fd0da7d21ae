/*
 * Sets up the look of each level at scene start: the level number modulo 3 picks the skybox,
 * ambient colour, lightmap, light group and music for day, dawn or night, and a banner naming the
 * day and hour shows for five seconds. EndDay and DayEnd reuse that banner, and receive forwards
 * matching strings to Connection.bbmMessageBuffer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable][AddComponentMenu("Manager/Day Manager")]

public class DayManager : MonoBehaviour
{
public GUIText dayStart;
public GameObject sniperNotif;

public Material daySkyBox;
public GameObject dayLights;
public Texture dayLightMap;
public Color dayAmbience;
public AudioClip dayMusic;

public Material dawnSkyBox;
public GameObject dawnLights;
public Texture dawnLightMap;
public Color dawnAmbience;
public AudioClip dawnMusic;

public Material niteSkyBox;
public GameObject niteLights;
public Texture niteLightMap;
public TextMesh dayText;
public Color niteAmbience;
public AudioClip niteMusic;

private AudioSource musicSource;

private LightmapData[] lightMapArray = new LightmapData[1];

public virtual IEnumerator Start ()
{
	// The notice shows the flag's value once, then the flag is cleared and saved, so it appears
	// only on the first level started after being set.
	sniperNotif.SetActive(PlayerData.sniperSupport);
	PlayerData.sniperSupport = false;
	PlayerData.Save(null, false);
	
  	musicSource = Camera.main.GetComponent(typeof(AudioSource)) as AudioSource;
  	musicSource.Stop();
  	
	// All three light groups go off first so only the branch's group stays active.
	dayLights.SetActive(false);
	dawnLights.SetActive(false);
	niteLights.SetActive(false);

	dayText.text = "DAY "+PlayerData.level;

	lightMapArray[0] = new LightmapData();
	
	dayStart.gameObject.SetActive(false);
	dayStart.text = "\nDAY " + PlayerData.level;

	// For example, level 3 gives daylight, level 4 dawn and level 5 night. The integer Range
	// excludes its upper bound, so the hour shown is 900 to 1100 here, 1700 or 1800 at dawn and
	// 2100 to 2300 at night.
	if(PlayerData.level%3==0){
		dayStart.text+="\n"+Mathf.FloorToInt(UnityEngine.Random.Range(9,12))+"00 DAYLIGHT\n";
		RenderSettings.skybox = daySkyBox;
		RenderSettings.ambientLight = dayAmbience;
		lightMapArray[0].lightmapFar = dayLightMap as Texture2D;
		musicSource.clip = dayMusic;
		dayLights.SetActive(true);
	}
	else if(PlayerData.level%3==1){
		dayStart.text+="\n"+Mathf.FloorToInt(UnityEngine.Random.Range(17,19))+"00 DAWN\n";
		RenderSettings.skybox = dawnSkyBox;
		RenderSettings.ambientLight = dawnAmbience;
		lightMapArray[0].lightmapFar = dawnLightMap as Texture2D;
		dawnLights.SetActive(true);
		musicSource.clip = dawnMusic;
	}
	else{
		dayStart.text+="\n"+Mathf.FloorToInt(UnityEngine.Random.Range(21,24))+"00 NIGHT\n";
		RenderSettings.skybox = niteSkyBox;
		RenderSettings.ambientLight = niteAmbience;
		lightMapArray[0].lightmapFar = niteLightMap as Texture2D;
		musicSource.clip = niteMusic;
		niteLights.SetActive(true);
	}
	if (SettingData.music) musicSource.Play();
	dayStart.text+="DOWNTOWN";
	dayStart.gameObject.SetActive(true);
	LightmapSettings.lightmaps = lightMapArray;

	yield return new WaitForSeconds(5);
	dayStart.gameObject.SetActive(false);
}

public virtual void OnEnable ()
{
	// OnEnable runs before Start, so musicSource is still null at first and only later re-enables
	// resume the music.
	if (musicSource && SettingData.music) musicSource.Play();
}

public virtual void receive (string str)
{
	if (str.IndexOf("deviceMessage")>=0)
	{
			
		if (Connection.isGuest==false)
		{
			Connection.bbmMessageBuffer.Add(str);
		}
	}
}

public virtual void EndDay ()
{
	dayStart.gameObject.SetActive(false);
	dayStart.text = "\nDAY " + PlayerData.level;

	dayStart.text+="\n"+PlayerData.survivorSaved+" SURVIVORS RESCUED\n"+"RETURNING TO BASE";
	dayStart.gameObject.SetActive(true);
}

public virtual void DayEnd ()
{
	dayStart.gameObject.SetActive(false);
}
}
