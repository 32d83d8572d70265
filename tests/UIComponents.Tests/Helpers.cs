using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UIComponents.Tests
{
	/// <summary>
	/// Puts controls on a shown form, draws them, and reaches the protected members that stand
	/// for real input.
	/// </summary>
	internal static class Helpers
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// A shown form at the screen's top-left holding controls; the pointer is moved away from it.
		/// </summary>
		public static Form Show(params Control[] controls)
		{
			Form form = new Form();
			form.StartPosition = FormStartPosition.Manual;
			form.Location = new Point(0, 0);
			form.ClientSize = new Size(400, 300);
			form.Controls.AddRange(controls);
			form.Show();
			Cursor.Position = new Point(SystemInformation.VirtualScreen.Right - 1, SystemInformation.VirtualScreen.Bottom - 1);
			Application.DoEvents();
			return form;
		}

		public static Bitmap Draw(Control control)
		{
			Bitmap bitmap = new Bitmap(control.Width, control.Height);
			control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
			return bitmap;
		}

		/// <summary>
		/// Calls a method of target, public or not, by name and arguments.
		/// </summary>
		public static object Call(object target, string name, params object[] args)
		{
			foreach (MethodInfo method in target.GetType().GetMethods(Members))
			{
				if (method.Name == name && method.GetParameters().Length == args.Length)
				{
					try
					{
						return method.Invoke(target, args);
					}
					catch (TargetInvocationException e)
					{
						throw e.InnerException;
					}
				}
			}
			throw new MissingMethodException(name);
		}

		public static T Get<T>(object target, string name)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, Members | BindingFlags.DeclaredOnly);
				if (field != null)
					return (T)field.GetValue(target);
				PropertyInfo property = type.GetProperty(name, Members | BindingFlags.DeclaredOnly);
				if (property != null)
					return (T)property.GetValue(target, null);
			}
			throw new MissingMemberException(name);
		}

		public static MouseEventArgs Left(Point point)
		{
			return new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0);
		}

		public static Point Center(Rectangle rect)
		{
			return new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
		}

		/// <summary>
		/// Sends a window message to control as if it came from the system.
		/// </summary>
		public static void Send(Control control, int msg, int wParam, int lParam)
		{
			Message message = Message.Create(control.Handle, msg, (IntPtr)wParam, (IntPtr)lParam);
			Call(control, "WndProc", message);
		}

		public static bool IsGrey(Color color)
		{
			return Math.Abs(color.R - color.G) < 8 && Math.Abs(color.G - color.B) < 8;
		}
	}
}
