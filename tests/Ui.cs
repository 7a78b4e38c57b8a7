using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CTxPlugin1.Tests
{
	/// <summary>Answers the forms the plug-in opens, as a user would, while the call runs on this thread.</summary>
	static class Ui
	{
		public static readonly string Dir = Path.GetDirectoryName(typeof(ZALNOVIO.CTxPlugin1.FormSync).Assembly.Location);

		static Ui()
		{
			Environment.SetEnvironmentVariable("ETS_LOG", Path.Combine(Dir, "ets.log"));
		}

		/// <summary>
		/// Each step is offered the visible forms until it takes one; then the next step runs. When
		/// the call has returned, a step that answered a form that is gone is offered null to end.
		/// </summary>
		public static void Run(Action call, params Func<Form, bool>[] steps)
		{
			Queue<Func<Form, bool>> queue = new Queue<Func<Form, bool>>(steps);
			Exception failure = null;
			DateTime deadline = DateTime.Now.AddSeconds(60);
			Timer timer = new Timer { Interval = 100 };
			bool busy = false;
			HashSet<Form> seen = new HashSet<Form>();
			timer.Tick += (s, e) =>
			{
				if (busy) return;
				busy = true;
				// a form is offered once it was already visible at the tick before, so its modal loop runs
				List<Form> forms = new List<Form>();
				foreach (Form f in Application.OpenForms)
				{
					if (f.Visible && !seen.Add(f)) forms.Add(f);
				}
				seen.RemoveWhere(f => !f.Visible);
				try
				{
					if (DateTime.Now > deadline) throw new TimeoutException(queue.Count + " steps left");
					foreach (Form f in forms)
					{
						if (queue.Count > 0 && queue.Peek()(f))
						{
							queue.Dequeue();
							break;
						}
					}
				}
				catch (Exception ex)
				{
					failure = failure ?? ex;
					queue.Clear();
					forms.ForEach(f => f.DialogResult = DialogResult.Abort);
				}
				busy = false;
			};
			timer.Start();
			try
			{
				call();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
			while (queue.Count > 0 && queue.Peek()(null))
			{
				queue.Dequeue();
			}
			if (failure != null) throw new Exception("step failed", failure);
			Assert.Empty(queue);
		}

		public static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
		}

		/// <summary>
		/// Takes a message box, hands its text to check and answers it with OK, again at each tick
		/// until it is gone.
		/// </summary>
		public static Func<Form, bool> Message(Action<string> check)
		{
			Form answered = null;
			return f =>
			{
				if (answered == null)
				{
					if (f == null || f.GetType().Name != "MessageBoxForm") return false;
					check(Field<string>(f, "msgbox_text"));
					answered = f;
				}
				if (!answered.Visible) return true;
				answered.DialogResult = DialogResult.OK;
				return false;
			};
		}

		/// <summary>Takes a form of type T once the check accepts it, then acts on it.</summary>
		public static Func<Form, bool> On<T>(Func<T, bool> ready, Action<T> act) where T : Form
		{
			return f =>
			{
				T t = f as T;
				if (t == null || !ready(t)) return false;
				act(t);
				return true;
			};
		}

		public static Func<Form, bool> On<T>(Action<T> act) where T : Form
		{
			return On<T>(t => true, act);
		}

		/// <summary>Clicks from the message loop, so a click that opens forms doesn't hold up the steps.</summary>
		public static void Click(Form f, string button)
		{
			f.BeginInvoke(new Action(Field<Button>(f, button).PerformClick));
		}

		/// <summary>Answers the save dialog with the path, again at each tick until it is gone.</summary>
		public static Func<Form, bool> Save(string path)
		{
			Form answered = null;
			return f =>
			{
				if (answered == null)
				{
					if (f == null || f.GetType().Name != "DialogForm") return false;
					answered = f;
				}
				if (!answered.Visible) return true;
				ComboBox name = null;
				Button save = null;
				foreach (Control c in answered.Controls)
				{
					if (c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown) name = (ComboBox)c;
					if (c is Button && c.Text == "Save") save = (Button)c;
				}
				name.Text = path;
				answered.BeginInvoke(new Action(save.PerformClick));
				return false;
			};
		}

		/// <summary>Removes what a start leaves beside the plug-in, so the next start is a first one.</summary>
		public static void Clean()
		{
			foreach (string file in Directory.GetFiles(Dir, "ZALNOVIO.CTxPlugin1*"))
			{
				if (file.EndsWith(".conf") || file.EndsWith(".xml") || file.EndsWith(".eta")) File.Delete(file);
			}
		}
	}
}
