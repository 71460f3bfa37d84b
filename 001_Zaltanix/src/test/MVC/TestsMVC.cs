/*
 * Models and views for the pooled-controller test scene. Animal and its subclasses each own a
 * Laser with a random colour and differ only in Talk. TestPooledController initializes the
 * controllers in Start. DoTest frees every view, then shows rows of plain animals through
 * AnimalsController and cats, dogs and monkeys through the by-type controller, keyed by name. Each
 * AnimalView, when shown, asks the injected LaserController for a view of its animal's laser and
 * frees it on Clean. Laser views therefore follow their animal views in and out of the pools.
 */
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zenject;

namespace Zaltanix.Test.MVC
{
	public class Animal : IModel
	{
		public Laser Laser;

		public Animal()
		{
			Laser = new Laser();
		}

		public virtual string Talk()
		{
			return "~~";
		}

		public string Id { get; set; }
	}

	public class Cat : Animal
	{
		public override string Talk()
		{
			return "Miau!";
		}
	}

	public class Dog : Animal
	{
		public override string Talk()
		{
			return "Guau!";
		}
	}

	public class Laser : IModel
	{
		public Color Color;

		public Laser()
		{
			// Int Random.Range excludes its max, so each channel is 0 to 254 divided by 255,
			// giving about 0 to 0.996.
			var r = Random.Range(0, 255) / 255f;
			var g = Random.Range(0, 255) / 255f;
			var b = Random.Range(0, 255) / 255f;
			Color = new Color(r, g, b);
		}

		public string Id { get; set; }
	}

	public class Monkey : Animal
	{
		public override string Talk()
		{
			return "Ihn!";
		}
	}

	public class TestPooledController : MonoBehaviour
	{
		public PooledByTypeController Controller;
		public AnimalsController AnimalsController;
		public LaserController LaserController;
		public GenericPooledController[] GenericControllers;
		public PooledByTypeController[] ByTypeControllers;
		public int AnimalAmount;
		public int CatAmount;
		public int DogAmount;
		public int MonkeyAmount;
		public string Message = "Extra!";
		private System.Collections.Generic.List<Animal> _animals;

		/// <summary>
		/// DoTest relies on the _animals list created here and on the controllers being initialized
		/// first.
		/// </summary>
		void Start()
		{
			_animals = new System.Collections.Generic.List<Animal>();
			LaserController.Initialize();
			AnimalsController.Initialize();

			foreach (var controller in GenericControllers)
			{
				controller.Initialize();
			}

			foreach (var controller in ByTypeControllers)
			{
				controller.Initialize();
			}
		}

		public void DoTest()
		{
			// Freeing first returns every view from the previous run to its pool before new ones
			// are shown.
			FreeAllViews();
			_animals.Clear();

			for (int i = 0; i < AnimalAmount; i++)
			{
				var animal = new Animal();
				_animals.Add(animal);
				var view = AnimalsController.Show(animal);
				// Views in a row sit 2 units apart along x. Plain animals use the base row, cats
				// are 2 up, dogs 4 up and monkeys 2 down, so the fourth cat (i = 3) lands at +6 x,
				// +2 y.
				var position = this.transform.position + Vector3.right * (2 * i);
				view.GameObject.transform.position = position;
				view.LaserView.transform.position = position;
			}

			for (int i = 0; i < CatAmount; i++)
			{
				var cat = new Cat();
				_animals.Add(cat);
				var view = Controller.Show("Cat", cat);
				var position = this.transform.position + Vector3.right * (2 * i) + Vector3.up * 2;
				view.GameObject.transform.position = position;
				// The by-type controller returns a view whose type depends on the key, so the
				// laser is moved only when the view is an AnimalView.
				var catView = view as AnimalView;

				if (catView != null)
				{
					catView.LaserView.transform.position = position;
				}
			}

			for (int i = 0; i < DogAmount; i++)
			{
				var dog = new Dog();
				_animals.Add(dog);
				var view = Controller.Show("Dog", dog);
				var position = this.transform.position + Vector3.right * (2 * i) + Vector3.up * 4;
				view.GameObject.transform.position = position;
				var dogView = view as AnimalView;

				if (dogView != null)
				{
					dogView.LaserView.transform.position = position;
				}
			}

			for (int i = 0; i < MonkeyAmount; i++)
			{
				var dog = new Monkey();
				_animals.Add(dog);
				var view = Controller.Show("Monkey", dog);
				var position = this.transform.position + Vector3.right * (2 * i) + Vector3.down * 2;
				view.GameObject.transform.position = position;
				var monkeyView = view as AnimalView;

				if (monkeyView != null)
				{
					monkeyView.LaserView.transform.position = position;
				}
			}
		}

		public void FreeAllViews()
		{
			AnimalsController.FreeAll();
			Controller.FreeAll();
			LaserController.FreeAll();
		}
	}

	public class AnimalView : View<Animal>
	{
		public SpriteRenderer Renderer;
		public TextMesh Text;
		[Inject]
		public LaserController LaserController;
		[Inject]
		private TestMvcInjectedSystem _testMvcInjectedSystem;

		public LaserView LaserView;

		/// <summary>
		/// The injected system's range string is appended to the talk line; a cat might show
		/// "Miau![3...4]".
		/// </summary>
		protected override void Show(Animal model)
		{
			Text.text = model.Talk() + _testMvcInjectedSystem.GenerateString();
			LaserView = LaserController.Show(model.Laser);
		}

		/// <summary>
		/// Base cleanup runs before the laser view is returned to its pool.
		/// </summary>
		public override void Clean()
		{
			base.Clean();

			LaserController.FreeView(LaserView);
		}
	}

	public class CatView : AnimalView
	{
		public TextMesh ExtraText;
		[Inject]
		public PurrController PurrController;
		protected override void Show(Animal model)
		{
			base.Show(model);

			// The purr text is set only for Cat models, so a CatView shown with another animal
			// leaves ExtraText unchanged.
			var cat = model as Cat;

			if (cat != null)
			{
				ExtraText.text = PurrController.GeneratePurr();
			}
		}
	}

	public class LaserView : View<Laser>
	{
		public ParticleSystem Particles;

		protected override void Show(Laser model)
		{
			// Copies the laser's colour to the particle start colour.
			Particles.startColor = model.Color;
		}
	}
}
