/*
 * Exercises ThreadController, which runs work on background threads, keeps a ThreadAbortHolder for
 * each thread, holds named events, and calls methods or property setters by name through a
 * WinForms Control. Named events ignore case and remember a set made before the wait; one wait
 * consumes the set. StartThreaded hands the parameters to the work, reports completion and
 * exceptions even when the work throws, and drops the holder afterwards. Close raises DoAbort on
 * running threads and ends those still alive after the deadline. After that, invocation is
 * switched off and waits fail. Calls by reflection pick overloads by argument type, and fall back
 * to argument count when an argument is null.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using CALNETEC.Common.Threading;
using Xunit;

namespace CALNETEC.Tests.Threading
{
	public class ThreadControllerTests
	{
		/// <summary>
		/// The members are private, so the tests also show that lookup by name reaches non-public
		/// members. Called records which Store overload ran.
		/// </summary>
		private class Target
		{
			public string Called;
			public string Text { get; set; }
			public object Any { get; set; }
			private readonly string[] _cells = new string[3];

			private void Store(string yText, Int32 yNumber) { Called = "int:" + yText + yNumber; }
			private void Store(string yText, string yOther) { Called = "string:" + yText + yOther; }
			private void Fail() { throw new InvalidOperationException(); }

			public string ReadOnly { get { return "r"; } }
			/// <summary>
			/// A C# indexer is reflected under the name Item, which is the name the setter test
			/// passes.
			/// </summary>
			public string this[int yIndex] { get { return _cells[yIndex]; } set { _cells[yIndex] = value; } }
		}

		[Fact]
		public void NamedEventsAreCaseInsensitiveKeepAnEarlySetAndAreConsumedByAWait()
		{
			ThreadController controller = new ThreadController();

			controller.SetEvent("Ready");
			// The set made before the wait is still pending, so this returns true at once.
			Assert.True(controller.WaitForEvent("READY", 2));
			// The previous wait consumed the signal, so this short wait times out.
			Assert.False(controller.WaitForEvent("ready", 0.1));

			new Thread(() => { Thread.Sleep(50); controller.SetEvent("ready"); }).Start();
			// With no timeout given, this blocks until the other thread sets the event about 50 ms
			// later.
			Assert.True(controller.WaitForEvent("Ready"));
		}

		[Fact]
		public void StartThreadedHandsOverDataAndRunsCallbackAndEndEventEvenWhenTheWorkThrows()
		{
			ThreadController controller = new ThreadController();
			ManualResetEvent ended = new ManualResetEvent(false);
			ThreadCompleteArgs completed = null;
			object exceptionSender = null;
			Exception raised = null;
			object[] seen = null;
			controller.ThreadException += (s, e) => { exceptionSender = s; raised = e.Exception; };

			// The work subscribes to its holder's ThreadEnded before it throws, so the test can
			// see the end event fire despite the exception.
			Thread thread = controller.StartThreaded(
				(h, p) => { seen = p; h.ThreadEnded += x => ended.Set(); throw new InvalidOperationException("x"); },
				e => completed = e, "a", 2);

			Assert.True(ended.WaitOne(5000));
			Assert.True(thread.Join(5000));
			Assert.Equal(new object[] { "a", 2 }, seen);
			Assert.Same(thread, completed.Thread);
			Assert.Equal(new object[] { "a", 2 }, completed.Parameters);
			// The exception is reported with the worker thread as sender.
			Assert.Same(thread, exceptionSender);
			Assert.IsType<InvalidOperationException>(raised);
			// Once the thread has ended, its holder is released.
			Assert.Null(controller.GetThreadAbortHolder(thread));
		}

		[Fact]
		public void CloseAsksRunningThreadsToStopAndLaterThreadsStartAborted()
		{
			ThreadController controller = new ThreadController();
			ManualResetEvent running = new ManualResetEvent(false);
			bool sawAbort = false;
			Thread thread = controller.StartThreaded((h, p) =>
			{
				running.Set();
				while (!h.DoAbort) Thread.Sleep(5);
				sawAbort = true;
			});
			Assert.True(running.WaitOne(5000));

			controller.Close(10);

			// sawAbort is already true when Close returns, so Close waited for the thread to
			// leave.
			Assert.True(sawAbort);
			Assert.False(thread.IsAlive);
			Assert.False(controller.InvokingEnabled);
			// After Close, any thread registered later gets a holder whose DoAbort is already set.
			Assert.True(controller.RegisterThreadStarting(new Thread(() => { })).DoAbort);
			// This returns false instead of blocking forever.
			Assert.False(controller.WaitForEvent("never"));
		}

		[Fact]
		public void CloseAbortsThreadsThatIgnoreTheFlagAfterTheDeadline()
		{
			ThreadController controller = new ThreadController();
			ManualResetEvent running = new ManualResetEvent(false);
			Thread thread = controller.StartThreaded((h, p) =>
			{
				running.Set();
				while (true) Thread.Sleep(5);
			});
			Assert.True(running.WaitOne(5000));

			controller.Close(0.2);

			Assert.False(thread.IsAlive);
		}

		[Fact]
		public void RegisteredDataIsReplacedAndHandlerErrorsDoNotReachTheSetter()
		{
			ThreadController controller = new ThreadController();
			ThreadAbortHolder holder = controller.RegisterThreadData(Thread.CurrentThread, "old");
			// Registering again for the same thread returns the same holder and replaces its Data
			// with the new parameters.
			Assert.Same(holder, controller.RegisterThreadData(Thread.CurrentThread, "new", 1));
			Assert.Equal(new object[] { "new", 1 }, holder.Data);

			holder.DoAbortChanged += h => { throw new InvalidOperationException(); };
			// The handler's exception does not escape the setter, and the flag stays set.
			holder.DoAbort = true;
			Assert.True(controller.GetThreadAbortHolder(Thread.CurrentThread).DoAbort);

			controller.ReleaseAbortHolder(holder);
			Assert.Null(controller.GetThreadAbortHolder(Thread.CurrentThread));
		}

		[Fact]
		public void MethodsAreBoundByArgumentTypesOrByCountWhenAnArgumentIsNull()
		{
			ThreadController controller = new ThreadController();
			Target target = new Target();
			controller.InvokeControl = new Control();

			// The method name matches without regard to case, and the argument types (string, int)
			// select the Int32 overload.
			controller.InvokeInstanceMethodInControlContext(target, "store", "a", 1);
			Assert.Equal("int:a1", target.Called);
			controller.InvokeInstanceMethodInControlContext(target, "STORE", "a", "b");
			Assert.Equal("string:ab", target.Called);
			// A double fits neither overload, so nothing runs and Called keeps its last value.
			controller.InvokeInstanceMethodInControlContext(target, "Store", "a", 1.5);
			Assert.Equal("string:ab", target.Called);
			target.Called = null;
			// Two nulls carry no type, so binding goes by count. Only the fact that some
			// two-argument overload ran is asserted.
			controller.InvokeInstanceMethodInControlContext(target, "store", null, null);
			Assert.NotNull(target.Called);

			// The exception thrown by Fail does not reach the test.
			controller.InvokeInstanceMethodInControlContext(target, "Fail");
			target.Called = null;
			// With a null control the call does not run.
			controller.InvokeInstanceMethodInSpecificControlContext(null, target, "Store", "a", 1);
			Assert.Null(target.Called);
		}

		[Fact]
		public void StartThreadedSimpleCallsTheNamedMethodOnAThread()
		{
			ThreadController controller = new ThreadController();
			Target target = new Target();

			// The call returns without waiting, so the loop polls for up to about five seconds.
			controller.StartThreadedSimple(target, "Store", "a", 1);

			for (int i = 0; i < 500 && target.Called == null; i++) Thread.Sleep(10);
			Assert.Equal("int:a1", target.Called);
		}

		[Fact]
		public void PropertiesAreSetOnlyWhenValueAndIndexTypesFit()
		{
			ThreadController controller = new ThreadController();
			Target target = new Target();
			Control invoker = new Control();

			// The property name matches without regard to case.
			controller.InvokeInstancePropertySetterInSpecificControlContext(invoker, target, "text", "t");
			Assert.Equal("t", target.Text);
			// An int does not fit the string property, so the set is skipped.
			controller.InvokeInstancePropertySetterInSpecificControlContext(invoker, target, "Text", 5);
			Assert.Equal("t", target.Text);
			// Null is accepted for a reference-typed property.
			controller.InvokeInstancePropertySetterInSpecificControlContext(invoker, target, "Text", null);
			Assert.Null(target.Text);
			controller.InvokeInstancePropertySetterInSpecificControlContext(invoker, target, "Any", new Control());
			Assert.IsType<Control>(target.Any);

			// For the indexer, the value comes first and the index after. A string index does not
			// fit the int parameter, so the cell keeps "c".
			controller.InvokeInstancePropertySetterInSpecificControlContext(invoker, target, "Item", "c", 2);
			Assert.Equal("c", target[2]);
			controller.InvokeInstancePropertySetterInSpecificControlContext(invoker, target, "Item", "d", "2");
			Assert.Equal("c", target[2]);
			// A property without a setter is skipped, and the getter still returns "r".
			controller.InvokeInstancePropertySetterInSpecificControlContext(invoker, target, "ReadOnly", "x");
			Assert.Equal("r", target.ReadOnly);
		}
	}
}
