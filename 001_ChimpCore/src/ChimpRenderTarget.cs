/*
 * Wraps one OpenGL framebuffer object and records in the static Bound which wrapper is currently
 * bound. Callers bind a target, attach colour and depth textures, draw, then unbind to return to
 * the default framebuffer. The attach calls act on whatever framebuffer is bound, so they belong
 * between Bind and Unbind.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace Chimp.Core
{
	public class ChimpRenderTarget
	{
		public ChimpRenderTarget()
		{
			int b = 0;
			GL.GenFramebuffers(1, out b);
			this.Buffer = b;
		}

		public static ChimpRenderTarget Bound
		{
			get;
			set;
		}

		public int Buffer
		{
			get;
			private set;
		}

		/// <summary>
		/// A second Bind while another target is bound only logs; the new target still replaces it.
		/// </summary>
		public void Bind()
		{
			if (Bound != null)
			{
				ChimpDebug.LogError("AttChimpt to bind more than one rendertarget at once, this is not yet supported on modern gpus.", "XenoRenderTarget.Bind()");
			}
			Bound = this;
			GL.BindFramebuffer(FramebufferTarget.Framebuffer, Buffer);
		}

		/// <summary>
		/// Rebinds framebuffer 0 and clears Bound in every case, including after logging that this
		/// target was not the bound one.
		/// </summary>
		public void Unbind()
		{
			if (Bound != this)
			{
				ChimpDebug.LogError("AttChimpt to unbind unbound render target. This isn't support, and is quite silly. Go sit in the corner and think bout what you done. :) ", "XenoRenderTarget.Unbind");
			}
			Bound = null;
			GL.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
		}

		public ChimpTexture2D Attached;

		/// <summary>
		/// The colour buffer is cleared right after attaching; Attached is null when the texture is
		/// not a ChimpTexture2D.
		/// </summary>
		public void AttachTexture(ChimpTexture texture)
		{
			GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, texture.Texture, 0);
			CheckStatus();
			GL.Clear(ClearBufferMask.ColorBufferBit);
			Attached = texture as ChimpTexture2D;
		}

		public void AttachDepth(ChimpTexture texture)
		{
			GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.DepthAttachment, TextureTarget.Texture2D, texture.Texture, 0);
			CheckStatus();
			GL.Clear(ClearBufferMask.DepthBufferBit);
		}

		/// <summary>
		/// An incomplete status is only logged, and the caller carries on.
		/// </summary>
		public void CheckStatus()
		{
			FramebufferErrorCode err = GL.CheckFramebufferStatus(FramebufferTarget.Framebuffer);
			if (err != FramebufferErrorCode.FramebufferComplete)
			{
				ChimpDebug.LogError("FrameBuffer:  " + err.ToString(), "XenoRenderTarget.CheckStatus");
			}
		}
	}
}
