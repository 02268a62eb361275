using UnityEngine;

public static class ParticleSystemExtensionMethods
{
	public static float GetParticleLifeTime( this ParticleSystem particleSystem, bool withChildren = false )
	{
		// Largest start lifetime of this system and, with withChildren, its direct children only;
		// deeper descendants are not checked.
		float lifetime = particleSystem.main.startLifetime.Evaluate( 1 );
		if( !withChildren )
			return lifetime;
		foreach( Transform childTransform in particleSystem.transform )
		{
			ParticleSystem childParticleSystem = childTransform.GetComponent<ParticleSystem>();
			if( childParticleSystem != null )
			{
				float childLifetime = childParticleSystem.main.startLifetime.Evaluate( 1 );
				if( childLifetime > lifetime )
					lifetime = childLifetime;
			}
		}
		return lifetime;
	}
}
