namespace AutomaticDef
{
	/// <summary>
	/// The player's automatic play options for this session.
	/// </summary>
	public class Option
	{
		/// <summary>
		/// Bits of Raid.ignore, what does not stop the automatic raid: 0x01 a defeat, Level a
		/// level-up.
		/// </summary>
		public static class IgnoreFlags
		{
			public const int Level = 0x02;
		}

		public class Wave
		{
			public bool active;
			// The chest taken after a clear, counted from 0.
			public int reward;
		}

		public class Raid
		{
			public bool active;
			// Set after a raid when the next one is to be entered by itself.
			public bool attempt;
			public int ignore;
			// Raids to play, 0 for no limit; current counts the ones played.
			public int repeat;
			public int current;

			public void Enter()
			{
				if (active)
				{
					++current;
				}
			}

			public void Exit()
			{
				active = false;
				attempt = false;
				current = 0;
			}
		}

		public static Option instance = new Option();

		public Wave wave = new Wave();
		public Raid raid = new Raid();
	}
}
