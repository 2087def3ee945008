/*
 * Base class that raises INotifyPropertyChanged events for bindings, with SetProperty as the
 * setter helper.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SeldaLor.Models.Core
{
	/// <summary>
	/// 通知基类
	/// </summary>
	internal class NotifyBase : INotifyPropertyChanged
	{
		// 属性更改事件处理程序
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName fills in the calling property's name when none is passed.
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// 设置绑定属性
		/// </summary>
		/// <param name="current">当前值</param>
		/// <param name="value">设置值</param>
		/// <param name="propertyName">属性名称</param>
		/// <returns></returns>
		protected bool SetProperty<T>(ref T current, T value, [CallerMemberName] string propertyName = null)
		{
			// object.Equals also accepts nulls, so an equal value returns false and raises no
			// event.
			if (object.Equals(current, value))
				return false;
			current = value;
			OnPropertyChanged(propertyName);

			return true;
		}
	}
}
