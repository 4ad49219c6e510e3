// Renders a terrain basemap one layer at a time, for MMGenerator.ExtractTerrainBasemap. Each pass
// reads the accumulated result in _MainTex and writes it back with this layer added.
Shader "Hidden/VacuumShaders/Terrain To Mesh/Basemap"
{
	Properties
	{
		_MainTex ("Accumulated", 2D) = "black" {}
		_V_T2M_Control ("Control (splatmap)", 2D) = "black" {}
		_V_T2M_ChannelIndex ("Control channel", Float) = 0.5
		_V_T2M_Splat_D ("Layer diffuse", 2D) = "black" {}
		_V_T2M_Splat_N ("Layer normal", 2D) = "bump" {}
		_V_T2M_Splat_uvScale ("Layer uv scale (xy) and offset (zw)", Vector) = (1, 1, 0, 0)
	}

	CGINCLUDE
	#include "UnityCG.cginc"

	sampler2D _MainTex;
	sampler2D _V_T2M_Control;
	float _V_T2M_ChannelIndex;
	sampler2D _V_T2M_Splat_D;
	sampler2D _V_T2M_Splat_N;
	float4 _V_T2M_Splat_uvScale;

	// The layer's weight: channel _V_T2M_ChannelIndex (0.5 to 3.5, one layer per RGBA channel) of
	// the control map.
	float LayerWeight(float2 uv)
	{
		float channel = floor(_V_T2M_ChannelIndex);
		float4 mask = float4(channel == 0, channel == 1, channel == 2, channel == 3);
		return dot(tex2D(_V_T2M_Control, uv), mask);
	}

	float2 LayerUV(float2 uv)
	{
		return uv * _V_T2M_Splat_uvScale.xy + _V_T2M_Splat_uvScale.zw;
	}

	float4 fragDiffuse(v2f_img i) : SV_Target
	{
		return tex2D(_MainTex, i.uv) + tex2D(_V_T2M_Splat_D, LayerUV(i.uv)) * LayerWeight(i.uv);
	}

	float4 fragNormal(v2f_img i) : SV_Target
	{
		return tex2D(_MainTex, i.uv) + tex2D(_V_T2M_Splat_N, LayerUV(i.uv)) * LayerWeight(i.uv);
	}

	// The weighted sum of the layers' normals, unpacked, normalized and packed again.
	float4 fragNormalize(v2f_img i) : SV_Target
	{
		float3 normal = normalize(tex2D(_MainTex, i.uv).rgb * 2 - 1);
		return float4(normal * 0.5 + 0.5, 1);
	}
	ENDCG

	SubShader
	{
		ZTest Always Cull Off ZWrite Off

		// Pass 0: adds the layer's diffuse.
		Pass
		{
			CGPROGRAM
			#pragma vertex vert_img
			#pragma fragment fragDiffuse
			ENDCG
		}

		// Pass 1: adds the layer's normal.
		Pass
		{
			CGPROGRAM
			#pragma vertex vert_img
			#pragma fragment fragNormal
			ENDCG
		}

		// Pass 2: turns the summed normals into a normal map.
		Pass
		{
			CGPROGRAM
			#pragma vertex vert_img
			#pragma fragment fragNormalize
			ENDCG
		}
	}

	Fallback Off
}
