/*
 * Controllers and injectable helpers for the MVC test: two pooled controllers typed by model and
 * view, and two plain services that views receive by injection.
 */
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zenject;

namespace Zaltanix.Test.MVC
{
	public class AnimalsController : PooledController<Animal, AnimalView>
	{ }

	public class LaserController : PooledController<Laser, LaserView>
	{ }

	/// <summary>
	/// For testing purposes!
	/// </summary>
	public class PurrController
	{
		public string GeneratePurr()
		{
			return "Purr";
		}
	}

	/// <summary>
	/// For testing purposes!
	/// </summary>
	public class TestMvcInjectedSystem : IInitializable
	{
		private int _min;
		private int _max;

		/// <summary>
		/// Int Random.Range excludes its max, so _min is 0 to 4 and _max is at least _min. For
		/// example, _min = 3 gives a _max of 3 to 5.
		/// </summary>
		public void Initialize()
		{
			_min = Random.Range(0, 5);
			_max = Random.Range(_min, _min * 2);
		}

		public string GenerateString()
		{
			return string.Format("[{0}...{1}]", _min, _max);
		}
	}
}
