using GALLANIX.Teacher.UI.Windows.ControlPanel.Views;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GALLANIX.Teacher.UI.Models
{
	public abstract class CPanelActionModel
	{
		public string FeatureName { get; set; }
		public string FeatureIconPath { get; set; }
		public string FeatureTitle { get; set; }
		public bool OnCooldown { get; private set; } = false;
		public bool UsesIndicator { get; internal set; }
		private bool IndicatorStatus = false;

		public CPanelActionModel(string FeatureName, string FeatureIconPath, string FeatureTitle, bool UsesIndicator)
		{
			this.FeatureName = FeatureName;
			this.FeatureIconPath = FeatureIconPath;
			this.FeatureTitle = FeatureTitle;
			this.UsesIndicator = UsesIndicator;
		}

		public void Activate(int cooldownLengthMS, System.Action onCooldownFinished = null)
		{
			// Outside the Home view the action receives an empty list, which some actions treat as
			// everyone.
			if (WindowManager.ControlPanel != null && WindowManager.ControlPanel.CurrentView is Home cpanel)
				HandleAction(cpanel.SelectedConnections);
			else
				HandleAction(new System.Collections.Generic.List<Connection>());

			// Activate does not check OnCooldown itself. The flag is set only after HandleAction
			// returns.
			OnCooldown = true;
			Task.Run(() =>
			{
				Thread.Sleep(cooldownLengthMS);
				onCooldownFinished?.Invoke();
				OnCooldown = false;
			});
		}

		public bool ToggleIndicator()
		{
			// Starts false, so the first call returns true.
			IndicatorStatus = !IndicatorStatus;
			return IndicatorStatus;
		}

		public abstract void HandleAction(List<Connection> SelectedUsers);
	}
}
