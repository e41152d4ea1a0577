using UnityEngine;

// Small helpers for effect animations.
public static class AnimHelpers
{
	public static void SetTintAlpha(Renderer renderer, float alpha)
	{
		var color = renderer.material.color;
		color.a = alpha;
		renderer.material.color = color;
	}

	/// <summary>
	/// Stops the emitter and removes it, clearing its live particles first when clear is set.
	/// </summary>
	public static void RemoveParticleEmitter(ParticleEmitter emitter, bool clear)
	{
		emitter.emit = false;
		if (clear)
		{
			emitter.ClearParticles();
		}
		Object.Destroy(emitter);
	}
}
