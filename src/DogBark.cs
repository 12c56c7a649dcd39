/*
 * Spawns the soundWave prefab at the dog's position and rotation at random intervals between
 * minInterval and maxInterval seconds, drawing a new interval after each bark.
 */
using UnityEngine;

public class DogBark : Script {
	
	public GameObject soundWave;
	
	public float minInterval = .5f;
	public float maxInterval = 3.0f;
	
	float timer;
	float maxTime;
	
	// Use this for initialization
	void Start () {
		maxTime = Random.Range(minInterval, maxInterval);
		timer = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - timer >= maxTime)
		{
			maxTime = Random.Range(minInterval, maxInterval);
			timer = Time.time;
			Bark();
		}
	}
	
	/// <summary>
	/// Calling this from outside spawns a wave but leaves the timer alone, so the next timed bark
	/// still fires on schedule.
	/// </summary>
	public void Bark()
	{
		SpawnSoundWave();
	}
	
	void SpawnSoundWave()
	{
		Instantiate(soundWave, Transform.position, Transform.rotation);
	}
}
