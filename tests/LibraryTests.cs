/*
 * Checks three library pieces on their own: the passphrase string cipher, the micro task chain
 * with its error handling, and the object pool's handing out, growth, freeing and unregistering.
 */
using System;
using System.Security.Cryptography;
using Xunit;
using zaltanix.security;
using UnityEngine;
using UnityEngine.StandIn;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Kernel.Tasking;
using Zenject;

namespace Zaltanix.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void StringCipherRoundTripsAndRefusesAnotherPassphrase()
        {
            string secret = StringCipher.Encrypt("player 42: gold 1500", "first passphrase");

            // Encrypting the same text twice must give different output, so the cipher can't be
            // deterministic.
            Assert.NotEqual(secret, StringCipher.Encrypt("player 42: gold 1500", "first passphrase"));
            Assert.Equal("player 42: gold 1500", StringCipher.Decrypt(secret, "first passphrase"));
            string withAnotherPassphrase;
            // A wrong passphrase may either throw CryptographicException or yield other text; both
            // count as refused.
            try
            {
                withAnotherPassphrase = StringCipher.Decrypt(secret, "another passphrase");
            }
            catch (CryptographicException)
            {
                withAnotherPassphrase = null;
            }
            Assert.NotEqual("player 42: gold 1500", withAnotherPassphrase);
        }

        [Fact]
        public void MicroTaskRunsItsChainAndReportsAFailureOnce()
        {
            string log = "";
            object error = null;
            var task = MicroTaskFactory.CreateMicroTask(() => log += "a", e => error = e);
            task.Then(() => log += "b");
            task.Then(() => { throw new InvalidOperationException("c"); });
            task.Then(() => log += "d");

            task.Run();

            // The chain stops at the step that throws: d never runs, and the error handler
            // receives the exception itself.
            Assert.Equal("ab", log);
            Assert.IsType<InvalidOperationException>(error);
            // Without an error handler, Run throws, and Assert.Throws requires exactly Exception,
            // not a subtype.
            Assert.Throws<Exception>(() => MicroTaskFactory.CreateMicroTask(() => { throw new ArgumentException(); }).Run());
        }
    
        [Fact]
        public void ObjectPoolHandsOutFreeObjectsAndGrowsWhenAllAreUsed()
        {
            PlayerLoop.Reset();
            var pool = new GameObject("Pool").AddComponent<ObjectPool>();
            pool.prefab = new GameObject("Bullet");
            pool.pooledParent = pool.transform;
            pool.pooledElements = new System.Collections.Generic.List<ObjectPool.PoolElement>();
            pool.initialElements = 2;
            new DiContainer().Inject(pool);
            // Initialize creates the 2 initial objects, so the third Provide finds none free and
            // grows the pool to 3.
            pool.Initialize();

            GameObject first = pool.Provide();
            GameObject second = pool.Provide();
            GameObject third = pool.Provide();
            Assert.Equal(3, pool.pooledElements.Count);
            Assert.True(third.activeSelf);

            first.transform.SetParent(null);
            // Free takes the object back even though it was detached: it is deactivated and
            // parented under the pool again, and the next Provide hands it out first.
            Assert.True(pool.Free(first));
            Assert.False(first.activeSelf);
            Assert.Same(pool.transform, first.transform.parent);
            Assert.Same(first, pool.Provide());

            Assert.True(pool.Unregister(second));
            // Once unregistered, the object is no longer freed by the pool, and after a frame it
            // compares equal to null, as a destroyed UnityEngine object does.
            Assert.False(pool.Free(second));
            PlayerLoop.RunFrame();
            Assert.True(second == null);
        }
    }
}
